/*
 * Parameterless signal, fitting OpenClosetCommand, which injects no payload of its own.
 */
using TabTale;
using strange.extensions.signal.impl;

public class OpenClosetSignal : Signal
{
}
