/*
 * Removes a relation: the command forwards the injected contact id to
 * RelationSharedModel.DeleteRelation, and the signal carries that id.
 */
namespace TabTale.CityGirl
{
    using strange.extensions.command.impl;
    using strange.extensions.signal.impl;

    public class RelationDeleteRequestCommand : Command
    {
        [Inject]
        public string contactId { get; set; }

        [Inject]
        public RelationSharedModel relationSharedModel { get; set; }

        public override void Execute()
        {
            relationSharedModel.DeleteRelation(contactId);
        }
    }

    public class RelationDeleteRequestSignal : Signal<string>{}
}
