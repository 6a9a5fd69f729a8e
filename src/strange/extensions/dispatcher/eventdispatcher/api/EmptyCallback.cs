namespace strange.extensions.dispatcher.eventdispatcher.api
{
    // ****** Event Callbacks ******
    public delegate void EmptyCallback();
}
