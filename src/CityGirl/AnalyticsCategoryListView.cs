/*
 * Reports customization category selections to analytics. It finds the sibling
 * CustomizationCategoryListView in Awake and subscribes to its ToggleSelectedEvent while listeners
 * are active. For each selection it dispatches an AnalyticsUIData with the category id and a type
 * string.
 */
using TabTale.CityGirl;

 namespace TabTale.CityGirl {
    /// <summary>
    /// Should be attached to CategoryList to listen to category selection
    /// </summary>
    class AnalyticsCategoryListView : GameView {

        [Inject]
        public AnalyticsUISignal analyticsUISignal { get; set; }

        private CustomizationCategoryListView _categoriesView;

        protected override void Awake()
        {
            // Fetched before base.Awake runs, so the reference is already set if the base class
            // hooks up listeners from there.
            _categoriesView = GetComponent<CustomizationCategoryListView>();
            base.Awake();
        }

        protected override void AddListeners() {
            base.AddListeners ();
            _categoriesView.ToggleSelectedEvent += OnSelected;
        }

        protected override void RemoveListeners() {
            base.RemoveListeners ();
            _categoriesView.ToggleSelectedEvent -= OnSelected;
        }

        void OnSelected(CustomizationCategoryView item)
        {
            string UIType;
            // Accessory is checked before clothing, so data matching both is logged as an
            // accessory category; anything else gets the generic type.
            if (item.Data.IsAccessoryCategory())
            {
                UIType = "AccesoriesCategory";
            }
            else if (item.Data.IsClothingCategory())
            {
                UIType = "ClothesCategory";
            }
            else
                UIType = "CustomizationCategory";

            analyticsUISignal.Dispatch(new AnalyticsUIData(item.Data.id,UIType));
        }
    }
}
