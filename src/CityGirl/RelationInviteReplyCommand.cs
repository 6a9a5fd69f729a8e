/*
 * Answers a relation invitation: a true didAccept accepts the contact's invite in
 * RelationSharedModel, and false declines it.
 */
namespace TabTale.CityGirl
{
    using strange.extensions.command.impl;
	using strange.extensions.signal.impl;

    public class RelationInviteReplyCommand : Command
    {
        [Inject]
		public string contactId { get; set; }

        [Inject]
		public bool didAccept { get; set; }
		
        [Inject]
		public RelationSharedModel relationSharedModel { get; set; }

        public override void Execute()
        {
               if (didAccept)
				{
					relationSharedModel.AcceptInvite(contactId);			
				}
				else
				{
					relationSharedModel.DeclineInvite(contactId);					
				}
        }
    }
}
