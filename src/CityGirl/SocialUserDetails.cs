/*
 * Plain record of a social user's id, name, mail and friend ids; the friend list starts empty.
 */
using System.Collections.Generic;

namespace TabTale.CityGirl
{
    public class SocialUserDetails
    {
        public string id;
        public string name;
        public string mail;
        public List<string> friendIds = new List<string>();
    }
}
