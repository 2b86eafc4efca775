/*
 * Shows only the offer pack whose type matches the static showType, and tracks purchases made
 * through that pack's button. A loading overlay appears when a purchase starts and disappears when
 * it ends. The screen closes only on success.
 */
using System;
using UnityEngine;

public class CarPackListScreen : IScreen
{
	public enum PackType
	{
		None,
		Hit,
		National,
		Star
	}

	[Serializable]
	public class Pack
	{
		[SerializeField]
		private PackType _type;

		[SerializeField]
		private GameObject go;

		[SerializeField]
		private OfferCarPackBuyButton _button;

		public PackType type
		{
			get { return _type; }
		}

		public OfferCarPackBuyButton button
		{
			get { return _button; }
		}

		public void Activate(bool active)
		{
			go.SetActive(active);
		}
	}

	[SerializeField, Space(10f)]
	private Pack[] packs;

	[SerializeField]
	private GameObject loading;

	/// <summary>
	/// This is static, so callers set it before the screen is enabled, and Repaint reads it on each
	/// enable. It defaults to Hit.
	/// </summary>
	public static PackType showType = PackType.Hit;

	private void OnEnable()
	{
		Repaint();
		loading.SetActive(false);
	}

	private void Repaint()
	{
		foreach (Pack pack in packs)
		{
			pack.Activate(pack.type == showType);
            // Removing before adding keeps one subscription per button, even though Repaint runs
            // on every enable.
            pack.button.OnStartPurchace -= OnStartPurchace;
            pack.button.OnStartPurchace += OnStartPurchace;
            pack.button.OnPurchased -= OnPurchased;
            pack.button.OnPurchased += OnPurchased;
		}
	}

	void OnStartPurchace()
	{
		loading.SetActive(true);
	}

	void OnPurchased(bool success)
	{
		loading.SetActive(false);

        if (success)
		{
            // A failed purchase leaves the screen open with the overlay hidden.
            SingletonMonoBehaviour<ScreenController>.instance.PopScreen();
        }
    }
}
