/*
 * Adds a user record to the common JsonBase fields.
 */
using UnityEngine;
using System;
using JALNEDOR.Json;

namespace JALNEDOR
{
    namespace User
    {
        [Serializable]
        public class UserJson : Json.JsonBase
        {
            public UserDto user;

            /// <summary>
            /// Sets id to zero on the caller's own object, and a null user throws.
            /// </summary>
            public UserJson(UserDto user)
            {
                this.user = user;
                this.user.id = 0;
            }
        }
    }
}
