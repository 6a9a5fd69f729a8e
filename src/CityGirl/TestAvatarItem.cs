/*
 * Test list item that reports its AvatarItemTestData through TestAvatarItemSignal when it is
 * clicked or its toggle changes.
 */
using strange.extensions.mediation.impl;
using UnityEngine.UI;

namespace TabTale.CityGirl
{
	public class TestAvatarItem : View
	{
        public AvatarItemTestData testData;
        public Text text;
		public Toggle toggle;

		[Inject]
		TestAvatarItemSignal itemSignal {get;set;}

		protected override void Start()
		{
			base.Start();
			toggle.onValueChanged.AddListener (OnValueChanged);
		}

		protected override void OnDestroy()
		{
			toggle.onValueChanged.RemoveAllListeners ();
			base.OnDestroy();
		}

		public void OnClick()
		{
			itemSignal.Dispatch(testData);
		}

		public void OnValueChanged(bool val)
		{
			// The toggle state is written into testData before dispatch, so listeners see the new
			// selection.
			testData.isSelected = val;
			itemSignal.Dispatch (testData);
		}
	}
}
