/*
 * A serializable user record. Its public fields map to JSON keys of the same names, and the dates
 * are kept as strings.
 */
using UnityEngine;
using System;

namespace JALNEDOR
{
    namespace User
    {
        [Serializable]
        public class UserDto
        {
            public int id;
            public string generateId;
            public string publicId;
            public string language;
            public string name;
            public string insertDateTime;
            public string insertDate;
            public string updateDateTime;
            public string updateDate;


            public string appVer;
            public string model;
        }
    }
}
