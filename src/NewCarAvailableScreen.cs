/*
 * Shows newly available cars one at a time from a static queue shared by all instances. Activation
 * and each next click pop a car and render it into the texture through the car camera. When the
 * queue is empty, next leaves for the car select screen with the last shown car chosen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class NewCarAvailableScreen : IScreen
{
    [SerializeField] UITexture carTexture;
    [SerializeField] UIButton nextBtn;

    private static Queue<string> carsToRender = new Queue<string>();
    private string _lastCar;

    private CarCameraUI carCameraUI { get { return CarCameraUIHolder.Get(CarCameraUI.ScreenType.NewAvailableCar); } }

    /// <summary>
    /// Ignores a car already waiting, so each name is queued at most once until it is dequeued.
    /// </summary>
    public static void PushCarToRender(string car)
    {
        if (!carsToRender.Contains(car))
        {
            carsToRender.Enqueue(car);
        }
    }

    private static string PopCarToRender()
    {
        if (carsToRender.Count == 0)
        {
            // An empty string signals an empty queue; RenderNextCar then keeps the current image.
            return string.Empty;
        }
        return carsToRender.Dequeue();
    }

    void Awake()
    {
        carTexture.enabled = false;
        nextBtn.onClick.Add(new EventDelegate(nextBtnOnClick));
    }

    private void nextBtnOnClick()
    {
        if(carsToRender.Count == 0)
        {
            ScreenController.instance.SelectScreen<MainScreen>(false);
            CarSelectScreen.carToSelect = _lastCar;
            ScreenController.instance.SelectScreen<CarSelectScreen>(true);
        }
        else
        {
            RenderNextCar();
        }
    }

    protected override void OnActivateStart()
    {
        RenderNextCar();
    }

    void RenderNextCar()
    {
        var carToRender = PopCarToRender();
        if (!string.IsNullOrEmpty(carToRender))
        {
            _lastCar = carToRender;
            // Rendering, and the delayed reveal, are skipped when the texture's name already
            // equals the car.
            if (carTexture.mainTexture == null || carTexture.mainTexture.name != carToRender)
            {
                carCameraUI.Enable();
                carTexture.mainTexture = carCameraUI.RenderCarToTexture(carToRender, carTexture.width, carTexture.height);
                carCameraUI.Disable();
                StartCoroutine(WaitAndActivate());
            }
        }
    }

    IEnumerator WaitAndActivate()
    {
        // The texture stays hidden for 0.25 seconds after a render before it is shown.
        yield return new WaitForSeconds(0.25f);
        carTexture.enabled = true;
    }
}
