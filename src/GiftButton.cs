/*
 * Holds references for one daily gift box. The index is set at runtime to the button's position in
 * the view's array.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GiftButton : MonoBehaviour
{
    public int index;
    public Animator ButtonAnimator;
    public Transform BtnOnTransform;
    public Transform PrizeIconTransform;
    public Image PrizeIconImage;
    public Text PrizeIconText;
    public Transform DressImageTransform;
}
