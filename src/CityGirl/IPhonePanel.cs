/*
 * Contract for a phone panel that can be opened.
 */
using UnityEngine;

namespace TabTale.CityGirl
{
    public interface IPhonePanel
    {
        void OpenPanel();
    }  
}
