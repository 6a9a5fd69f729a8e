/*
 * Serializable value type that holds the fields of a server error; ToString joins all five fields
 * as name=value pairs.
 */
using System;

namespace TabTale.CityGirl
{
    [Serializable]
    public struct ServerErrorData
    {
        public string message;
        public string type;
        public int code;
        public string title;
        public string when;


        public override string ToString()
        {
            return "ServerErrorData: message=" + message + " type=" + type + " code=" + code + " title=" + title + " when=" + when;
        }
    }

}
