/*
 * Plays a 2D gift animation in which donut objects fly from a prize box to the donut widget's
 * screen position taken from ScreenController. Start records the local positions of the donuts
 * under donutAll, and Play runs the _Play coroutine. That coroutine opens the box, builds the
 * group with MakeGroupDonuts, launches one donut every donutAnimationDuring seconds, waits until
 * every launched donut has deactivated itself, then closes the box and calls the finish callback.
 * StopAnimation makes current donuts finish at once, and the stopped flag does the same for donuts
 * launched after it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FreeGiftController2d : MonoBehaviour
{
    public bool isPlaying { get; private set; }

    [SerializeField]
    private Animator prizeboxAnimator;
    [SerializeField]
    private GameObject donutAll;
    [SerializeField]
    private bool donutUseStartPositions;
    [SerializeField]
    private DonutMover.Style donutStyle;
    /// <summary>
    /// Upper limit on the donut count MakeGroupDonuts will prepare.
    /// </summary>
    [SerializeField]
    private int maxDonutsCount = 40;
    [SerializeField]
    private float donutAnimationDelay = 1;
    /// <summary>
    /// Seconds between two consecutive launches.
    /// </summary>
    [SerializeField]
    private float donutAnimationDuring = 0.01f;
    [SerializeField]
    private float donutSpeed = 1;

    /// <summary>
    /// Set by StopAnimation and cleared at the start of each _Play.
    /// </summary>
    private bool stopped;
    private List<GameObject> donuts = new List<GameObject>();
    /// <summary>
    /// Positions of the donuts active at Start, in hierarchy order. MakeGroupDonuts gives donut i
    /// entry i, and it also finds inactive donuts, so indices line up only when all were active at
    /// Start.
    /// </summary>
    private List<Vector3> donutsStartPositions = new List<Vector3>();
    
    void Start()
    {
        foreach (var donut in donutAll.GetComponentsInChildren<DonutMover>())
        {
            donutsStartPositions.Add(donut.transform.localPosition);
        }
    }

    public void Play(int donutsCount, System.Action onStartAnimation = null, System.Action onFinishAnimation = null)
    {
        StartCoroutine(_Play(donutsCount, onStartAnimation, onFinishAnimation));
    }

    List<GameObject> MakeGroupDonuts(int count)
    {
        // With maxDonutsCount 40, a request of 55 becomes 40 and a request of -3 becomes 0.
        count = Mathf.Clamp(count, 0, maxDonutsCount);

        var destList = new List<GameObject>();

        // Including inactive objects finds donuts hidden by an earlier run. The first one is the
        // template for clones, so donutAll needs at least one DonutMover child.
        var donutsSet = donutAll.GetComponentsInChildren<DonutMover>(true);
        var donutPattern = donutsSet[0].transform;
        var donutAllWidget = donutAll.GetComponent<UIWidget>();
        // Half the diagonal of the widget's bounds. Random positions below fall in a square from
        // minus to plus this value on both axes.
        var viewRect = donutAllWidget.CalculateBounds().extents.magnitude;
        // Runs to the larger of the existing count and the request. With 10 existing and a count
        // of 15, indices 10 to 14 are new clones. With 10 existing and a count of 4, all 10 are
        // visited but only 0 to 3 join the list.
        for (var i = 0; i < Mathf.Max(donutsSet.Length, count); i++)
        {
            GameObject child;
            if (i >= donutsSet.Length)
            {
                child = Instantiate(donutPattern.gameObject);
                child.transform.parent = donutPattern.parent;
                child.transform.localScale = donutPattern.localScale;
                // Clones get a random spin and start inactive; _Play activates each one as it is
                // launched.
                child.transform.localRotation = Quaternion.Euler(0, 0, Random.Range(0f, 360f));
                child.SetActive(false);
            }
            else
            {
                child = donutsSet[i].gameObject;
            }

            if (i < count)
            {
                if (i < donutsStartPositions.Count)
                {
                    child.transform.localPosition = donutsStartPositions[i];
                }
                else if (donutUseStartPositions)
                {
                    child.transform.localPosition = donutsStartPositions[Random.Range(0, donutsStartPositions.Count)];
                }
                else
                {
                    child.transform.localPosition = new Vector3(
                        Random.Range(-viewRect, viewRect),
                        Random.Range(-viewRect, viewRect),
                        0);
                }

                destList.Add(child);
            }
        }

        // Reversed so launching goes from the highest index down. With a count of 3 the order is
        // 2, 1, 0.
        destList.Reverse();

        return destList;
    }

    IEnumerator _Play(int donutsCount, System.Action onStartAnimation, System.Action onFinishAnimation)
    {
        isPlaying = true;
        stopped = false;
        if (prizeboxAnimator)
        {
            prizeboxAnimator.SetTrigger("open");
        }

        // Built before the open wait, so any clones exist by the time launching starts.
        var group = MakeGroupDonuts(donutsCount);

        // wait open anim end
        while (prizeboxAnimator && !prizeboxAnimator.GetCurrentAnimatorStateInfo(0).IsName("Open"))
        {
            // Polls each physics step until layer 0 reaches the "Open" state; with no animator
            // assigned there is no wait.
            yield return new WaitForFixedUpdate();
        }

        yield return new WaitForSeconds(donutAnimationDelay);

        if (onStartAnimation != null)
            onStartAnimation();

        var camera = donutAll.GetComponentInParent<Camera>();
        // The target is the widget's screen position converted through the camera found on
        // donutAll or one of its parents.
        var destination = camera.ScreenToWorldPoint(SingletonMonoBehaviour<ScreenController>.instance.widgetDonutScreenPosition);
        var dist = (destination - donutAll.transform.position).magnitude;
        var time = donutAnimationDuring * donutsCount;
        var speed = dist / time;
        foreach (var child in new List<GameObject>(group))
        {
            child.SetActive(true);
            var donut = child.GetComponent<DonutMover>();
            donut.style = donutStyle;
            // Donuts launched after StopAnimation finish their move at once too.
            donut.speed = stopped ? float.MaxValue : donutSpeed;
            // The callback deactivates each donut when its move ends, which is the state the wait
            // below checks for.
            donut.MoveTo(destination, pointer =>
            {
                pointer.gameObject.SetActive(false);
            });

            yield return new WaitForSeconds(donutAnimationDuring);
        }
        

        // Polls each physics step until no donut in the group is active. An empty group, from a
        // count of 0, goes straight to closing.
        while(group.Find(a=>a.activeSelf))
        {
            yield return new WaitForFixedUpdate();
        }

        if (prizeboxAnimator)
        {
            prizeboxAnimator.SetTrigger("close");
        }

        yield return new WaitForSeconds(donutAnimationDelay);

        // isPlaying stays true through the close delay and turns false only just before the finish
        // callback.
        isPlaying = false;

        if (onFinishAnimation != null)
            onFinishAnimation();
    }

    public void StopAnimation()
    {
        stopped = true;
        // Only direct children of donutAll are changed, and each one must carry a DonutMover.
        foreach (Transform donut in donutAll.transform)
        {
            donut.GetComponent<DonutMover>().speed = float.MaxValue;
        }
    }
}
