/*
 * Serializable test record that pairs an item id and a prefab with a selection flag.
 */
namespace TabTale.CityGirl {
  using System;
  using TabTale.CityGirl.AvatarSystem;
  using UnityEngine;

  [Serializable]
  public struct AvatarItemTestData {
    // Item identifier
    public int id;

    // Item prefab
    public GameObject prefab;

    public bool isSelected;
  }
}
