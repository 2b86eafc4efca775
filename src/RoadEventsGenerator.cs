/*
 * Starts road events one after another during play, choosing among the enabled managers on this
 * GameObject and asking RoadEventFrequency when the next may begin. The Run coroutine stops any
 * running events and waits for play. It then repeatedly waits for the frequency gate, starts a
 * manager and notifies the gate. Managers that need completion are waited on before the next one;
 * others may overlap with it.
 */
using UnityEngine;
using System.Collections;
using System;

public class RoadEventsGenerator : SingletonMonoBehaviour<RoadEventsGenerator>
{
    [SerializeField]
    private RoadEventFrequency roadEventFrequency;

    public void Reset()
    {
        foreach (RoadEventManagerAbstract eventManager in this._roadEvents)
        {
            if (eventManager.running)
            {
                eventManager.Stop();
            }
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        StartCoroutine("Run");
    }

    RoadEventManagerAbstract[] _roadEvents;
    int _lastEventIndex;

    void Awake()
    {
        this._roadEvents = Array.FindAll<RoadEventManagerAbstract>(GetComponents<RoadEventManagerAbstract>(), a  => a.enabled);
        // Managers disabled at Awake are left out for good.
        this._lastEventIndex = UnityEngine.Random.Range(0, this._roadEvents.Length);
    }

    IEnumerator Run()
    {
        while (true)
        {
            Reset();

            // Ожидаем, пока сцена не станет активной
            while (GamePlay.state != GamePlay.State.PlayingGame)
            {
                yield return null;
            }

            while (GamePlay.state == GamePlay.State.PlayingGame)
            {
                //ожидаем свободного окна для события
                while(this.roadEventFrequency.isEnableEvent == false && GamePlay.state == GamePlay.State.PlayingGame)
                {
                    yield return null;
                }
                if (GamePlay.state != GamePlay.State.PlayingGame)
                {
                    break;
                }

                RoadEventManagerAbstract nextActiveEventManagers = this.GetNextRoadEventManager();
                nextActiveEventManagers.Init();

                this.roadEventFrequency.OnStartEvent();

                // Ожидаем завершения евента
                if(nextActiveEventManagers.IsNeedWaitCompleteBeforeNextEvent == true)
                {
                    while (nextActiveEventManagers && nextActiveEventManagers.running && GamePlay.state == GamePlay.State.PlayingGame)
                    {
                        yield return null;
                    }
                }
                yield return null;
            }
        }
    }

    /// <summary>
    /// Parks the manager at the stored index in slot 0, then picks a new index from 1 up and
    /// returns that manager, so the one returned last time cannot repeat. Example: with [A, B, C]
    /// and index 2, the array becomes [C, B, A] and B or A is returned; if B, the next call parks B
    /// at slot 0.
    /// </summary>
    RoadEventManagerAbstract GetNextRoadEventManager()
    {
        RoadEventManagerAbstract manager = this._roadEvents[this._lastEventIndex]; //реузльтат
        this._roadEvents[this._lastEventIndex]  = this._roadEvents[0];            //заменяем под индектом курентую на 0 елемент
        this._roadEvents[0] = manager;                                            //а в 0ль елемент устанавливаем результат

        //определяем новый индекс 
        this._lastEventIndex = UnityEngine.Random.Range(1, this._roadEvents.Length);
        // With a single manager, Random.Range(1, 1) yields 1, and the clamp brings it back to 0.
        this._lastEventIndex = Mathf.Min(this._lastEventIndex, this._roadEvents.Length - 1);

        return this._roadEvents[this._lastEventIndex];
    }
}
