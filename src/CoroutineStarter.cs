/*
 * Runs coroutines on a shared, lazily created GameObject so that code outside a MonoBehaviour can
 * start them. Each routine is wrapped, and its handle is kept in a dictionary until the routine
 * ends, which lets IsAlive tell whether it is still running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoroutineStarter : MonoBehaviour
{
    private static CoroutineStarter _instance;

    public static CoroutineStarter instance {
        get {
            // Outside play mode nothing is created and null is returned.
            if (_instance == null && Application.isPlaying) {
                _instance = new GameObject("CoroutineStarter").AddComponent<CoroutineStarter>();
            }
            return _instance;
        }
    }

    private Dictionary<Coroutine, IEnumerator> coroutines = new Dictionary<Coroutine, IEnumerator>();

    public static Coroutine StartCoroutine(IEnumerator routine) {
        return instance._StartCoroutine(routine);
    }

    public static bool IsAlive(Coroutine coroutine) {
        return instance._IsAlive(coroutine);
    }

    public static void StopCoroutine(Coroutine coroutine) {
        instance._StopCoroutine(coroutine);
    }

    private Coroutine _StartCoroutine(IEnumerator enumerator) {
        // The returned handle belongs to the wrapper, and the map pairs it with the caller's
        // enumerator.
        Coroutine coroutine = base.StartCoroutine(_WarpCoroutine(enumerator));
        coroutines[coroutine] = enumerator;
        return coroutine;
    }

    private IEnumerator _WarpCoroutine(IEnumerator enumerator) {
        yield return base.StartCoroutine(enumerator);

        // Finds the entry by its enumerator; the break matters, since removing while enumerating
        // Keys would throw on the next step.
        foreach (var coroutine in coroutines.Keys) {
            if (coroutines[coroutine] == enumerator) {
                coroutines.Remove(coroutine);
                break;
            }
        }
    }

    private bool _IsAlive(Coroutine coroutine) {
        // A null handle counts as not running.
        if (coroutine == null) {
            return false;
        }
        return coroutines.ContainsKey(coroutine);
    }

    /// <summary>
    /// A stopped routine never reaches the wrapper's cleanup, so its entry is removed here. The
    /// wrapper runs the routine as a coroutine of its own, which is stopped too.
    /// </summary>
    private void _StopCoroutine(Coroutine coroutine) {
        IEnumerator enumerator;
        coroutines.TryGetValue(coroutine, out enumerator);
        coroutines.Remove(coroutine);
        base.StopCoroutine(coroutine);
        if (enumerator != null) {
            base.StopCoroutine(enumerator);
        }
    }
}
