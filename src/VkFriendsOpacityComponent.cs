/*
 * Fades a list row by its world height in each LateUpdate, using position = 0.5 minus the row's
 * bounds center y.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class VkFriendsOpacityComponent : MonoBehaviour
{
    private static int elementsCount = 10;
    private static float oneElemntSize = 1.0f / elementsCount;
    private static float botStartPosition = 0.6f + oneElemntSize * (elementsCount - 1);

    private UIWidget uiWidget;

    void Start()
    {
        uiWidget = GetComponent<UIWidget>();
    }

    void LateUpdate()
    {
        var bounds = NGUIMath.CalculateAbsoluteWidgetBounds(transform);

        var position = 0.5f - bounds.center.y;
        float alpha = 1.0f;

        // Near the top, position 0.05 gives 0.05/0.1 + 0.25 = 0.75. Past botStartPosition, which
        // is 1.5 (0.6 + 0.1 × 9), position 1.55 gives 0.5. The clamp keeps alpha within 0..1.
        if (position < oneElemntSize)
        {
            alpha = position / oneElemntSize + 0.25f;
        }

        if (position > botStartPosition)
        {
            alpha = 1.0f - ((position - botStartPosition) / oneElemntSize);
        }

        uiWidget.alpha = Mathf.Clamp(alpha, 0, 1);
    }
}
