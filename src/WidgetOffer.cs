/*
 * Shows the donut offer widget. Unlike the base class, SetActive switches the object directly
 * without the hide animation, and the "on" animator bool follows the offer's availability.
 */
using UnityEngine;

public class WidgetOffer : Widget
{
    [SerializeField]
    UILabel timerLabel;

    [SerializeField]
    BoxCollider collider;

    bool _isAvailable;

    public override void SetActive(bool active)
    {
        if (active)
        {
            gameObject.SetActive(true);
            _isAvailable = OfferDonuts.instance.isAvailable;
            AnimatorOnOff(_isAvailable);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Runs every frame: a change in availability updates the animator, the collider works only
    /// while the offer is available, and the timer text is refreshed only then.
    /// </summary>
    void LateUpdate()
    {
        if (_isAvailable != OfferDonuts.instance.isAvailable)
        {
            _isAvailable = OfferDonuts.instance.isAvailable;
            AnimatorOnOff(_isAvailable);
        }

        collider.enabled = _isAvailable;

        if (!_isAvailable)
            return;

        timerLabel.text = OfferDonuts.instance.OfferTimerToString();
    }
}
