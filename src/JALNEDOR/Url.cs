/*
 * A ScriptableObject asset, loaded from Resources under the name "Url", that holds the base
 * addresses for the user and purchase servers. User and Purchase join a base and a relative part
 * with a slash.
 */
using UnityEngine;

namespace JALNEDOR
{
    public class Url : ScriptableObject
    {
        [SerializeField]
        Environment _user;
        [SerializeField]
        Environment _purchase;

        private static Url _instance = null;
        /// <summary>
        /// The asset is loaded on first access and cached. If no asset exists, Instance is null and
        /// User or Purchase throw.
        /// </summary>
        public static Url Instance
        {
            get
            {
                if(_instance == null)
                {
                    _instance = Resources.Load<Url>("Url");
                }
                return _instance;
            }
        }

        /// <summary>
        /// Example: base B and add "login" give "B/login". A base that ends in a slash gives a
        /// double slash.
        /// </summary>
        public static string User(string add)
        {
            return Instance._user.Url + "/" + add;
        }
        public static string Purchase(string add)
        {
            return Instance._purchase.Url + "/" + add;
        }


        [System.Serializable]
        public class Environment
        {
            public Platform _android;
            public Platform _ios;

            /// <summary>
            /// Reads only the _android entry, returning _testing when _testMode is on and otherwise
            /// _production.
            /// </summary>
            public string Url
            {
                get
                {
                    var platform = _android;
                    if (platform._testMode)
                    {
                        return platform._testing;
                    }

                    return platform._production;
                }
            }

            [System.Serializable]
            public class Platform
            {
                public bool _testMode = false;
                [TextArea]
                public string _production;
                [TextArea]
                public string _testing;

            }
        }
    }
}
