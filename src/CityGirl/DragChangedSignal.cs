/*
 * Strange signal with one Boolean payload; RemoveColliderWhenDragging treats true as dragging.
 */
using System;
using strange.extensions.signal.impl;
namespace TabTale.CityGirl
{
    public class DragChangedSignal : Signal<Boolean>{}
}
