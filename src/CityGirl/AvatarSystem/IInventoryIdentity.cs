/*
 * Contract for filling an items list from a category id.
 */
using UnityEngine;

namespace TabTale.CityGirl.AvatarSystem
{
    public interface IInventoryIdentity
    {
        void SetItemsList(string categoryId);
    }
}
