/*
 * Opens dialogs through the modality manager. The phone command keeps a single phone modal under a
 * fixed id: the first request creates it for the requested screen, and later requests only switch
 * the screen on the existing handle.
 */
namespace TabTale.CityGirl {
    using strange.extensions.command.impl;

    public class OpenPartyIsSetDialogCommand : OpenDialogCommand {

        public const string partyIsSetDialogPath = "Party/PartyIsSetDialog";

        [Inject]
        public PartyData partyData { get; set; }

        public override void Execute() {
            // Adds the party-is-set dialog by its resource path through the inherited modality
            // manager.
            modalityManager.Add(new AppModalHandle(partyIsSetDialogPath), true);
        }
    }

    public class OpenPhoneCommand : Command {

        [Inject]
        public PhoneModalView.Screens screen { get; set; }

        [Inject]
        public IModalityManager modalityManager { get; set; }

        private const string phoneModalId = "PhoneModal";

        public override void Execute() {
            IModalHandle handle = modalityManager.GetById(phoneModalId);
            if (handle == null) {
                AppModalHandle<PhoneModalView.Screens> modalHandle = new AppModalHandle<PhoneModalView.Screens>("Phone/nPhoneModal", screen);
                // Setting the id lets later calls find this modal through GetById instead of
                // adding a second phone.
                modalHandle.SetId(phoneModalId);
                modalityManager.Add(modalHandle, true);
            }
            else {
                AppModalHandle<PhoneModalView.Screens> modalHandle = handle as AppModalHandle<PhoneModalView.Screens>;
                // Reuses the open modal and changes only its screen data.
                modalHandle.SetData(screen);
            }
        }
    }

    public class OpenPhoneSignal : strange.extensions.signal.impl.Signal<PhoneModalView.Screens>{}

}
