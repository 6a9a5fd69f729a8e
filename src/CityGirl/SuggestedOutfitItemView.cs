/*
 * One row of the suggested outfit popup. SetData writes the style points, name and price into its
 * texts and asks the child loader to load the thumbnail at the given path.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Random = UnityEngine.Random;

namespace TabTale.CityGirl {
    public class SuggestedOutfitItemView : GameView {

        public Text              uiStylePoints;
        public Text              uiName;
        public Text              uiPrice;

        public ChildGoLoader     image;

        /*============================================================================*/
        // Public Methods

        public void SetData(int stylePoints, string name, int price, string imgPath) {
            uiStylePoints.text  = stylePoints.ToString();
            uiName.text         = name;
            uiPrice.text        = price.ToString();

            image.Load (imgPath);
        }
    }

}
