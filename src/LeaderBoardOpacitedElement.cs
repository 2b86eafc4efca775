/*
 * Fades a widget near the top and bottom edges of a list every frame, based on its vertical
 * centre. py is measured down from world y 0.5 and split into 15 slices: in the first slice alpha
 * rises from 0.25, and in the last slice it falls to 0. For example, py 1/30 gives 1/30 ÷ 1/15 +
 * 0.25 = 0.75.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class LeaderBoardOpacitedElement : MonoBehaviour
{
	private static int elementsCount = 15;
	private static float oneElemntSize = 1f / elementsCount;

	private static float botStartPosition = oneElemntSize * (elementsCount - 1);

	private UIWidget uiWidget;

	private void Start()
	{
		uiWidget = GetComponent<UIWidget>();
	}

	private void LateUpdate()
	{
		var bounds = NGUIMath.CalculateAbsoluteWidgetBounds(transform);

		var py = 0.5f - bounds.center.y;

		float alpha = 1f;
		if (py < oneElemntSize)
		{ //верхние элементы            
			alpha = py / oneElemntSize + 0.25f;
		}

		if (py > botStartPosition)
		{//нижниие элементы
			alpha = 1 - (py - botStartPosition) / oneElemntSize;
		}

		uiWidget.alpha = Mathf.Clamp(alpha, 0, 1);
	}
}
