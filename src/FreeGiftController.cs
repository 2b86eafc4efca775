/*
 * Plays a prize-box gift animation. Start collects the child DonutAnimation components, which
 * replace the serialized array, and hides their renderers. Play then shows up to donutsCount of
 * them, fires the box animator and starts two coroutines: one triggers the explosion after a
 * delay, the other runs the finish callback. isPlaying stays true from Play until that finish
 * coroutine ends or StopAnimation cancels both coroutines.
 */
using UnityEngine;

public class FreeGiftController : MonoBehaviour
{
    [SerializeField]
    private Animator prizeboxAnimator;
    [SerializeField]
    private DonutsExplosion explosion;
    [SerializeField]
    private Animator donutsAnimator;
    [SerializeField]
    private DonutAnimation[] donutAnimations;

    [SerializeField]
    private float waitExplosionSeconds = 1f;
    [SerializeField]
    private float waitDonutsAnimationSeconds = 2f;

    private bool _inited;
    /// <summary>
    /// Number of donuts the last Play showed, clamped to the array length so the loop in
    /// StopAnimation stays in range.
    /// </summary>
    private int _donutsCount;

    public bool isPlaying { get; private set; }

    /// <summary>
    /// Callback for the current Play. A new Play replaces any pending one, and it is cleared after
    /// it runs so it fires at most once.
    /// </summary>
    private event System.Action _onFinished;


    void Start ()
    {
        this.donutAnimations = GetComponentsInChildren<DonutAnimation>();

        foreach (var donutAnimation in donutAnimations)
        {
            donutAnimation.cachedRenderer.enabled = false;
        }

        // OnDisable resets the animators only after this point.
        this._inited = true;
    }

    public void Play(int donutsCount, System.Action onFinished = null)
    {
        this.isPlaying = true;
        this._onFinished = onFinished;

        // With 5 donut animations, Play(8) stores 5 and Play(3) stores 3.
        this._donutsCount = Mathf.Min(donutsCount, this.donutAnimations.Length);

        this.prizeboxAnimator.SetTrigger("get");

        for (var i = 0; i < this.donutAnimations.Length; i++)
        {
            var donutAnimation = this.donutAnimations[i];

            // Comparing with the unclamped count gives the same result as comparing with
            // _donutsCount, because i never reaches the array length. Donuts past the count are
            // hidden but still reset.
            var needDonut = i < donutsCount;

            donutAnimation.cachedRenderer.enabled = needDonut;
            donutAnimation.ResetAnimation();

            if(needDonut)
                donutAnimation.WaitAndMoveToWidget(waitDonutsAnimationSeconds + Random.value);
        }

        StartCoroutine(WaitAndExplosion());
        StartCoroutine(WaitWhileFinishDonutAnimation());
    }
    
    System.Collections.IEnumerator WaitAndExplosion()
    {
        this.donutsAnimator.SetBool("start", true);

        yield return new WaitForSeconds(this.waitExplosionSeconds);

        this.explosion.Boom();
    }

    System.Collections.IEnumerator WaitWhileFinishDonutAnimation()
    {
        // One second past the base wait covers the longest random wait given in Play, so the
        // callback comes after every donut's wait has elapsed.
        yield return new WaitForSeconds(this.waitDonutsAnimationSeconds + 1f);

        if (this._onFinished != null)
        {
            this._onFinished();
            this._onFinished = null;
        }

        this.isPlaying = false;
    }

    public void ResetBox()
    {
        // Fires the same "get" trigger as Play and clears the "start" flag that WaitAndExplosion
        // set.
        this.prizeboxAnimator.SetTrigger ("get");
        this.donutsAnimator.SetBool ("start", false);
    }

    void OnDisable()
    {
        if(this._inited)
            this.ResetBox();
    }

    public void StopAnimation()
    {
        // Cancels both pending coroutines, so neither the explosion nor the finish callback runs.
        // The callback stays stored until the next Play replaces it.
        StopAllCoroutines();
        this.isPlaying = false;

        // Calls MoveToWidget, with no wait, on each donut the last Play showed.
        for (var i = 0; i < this._donutsCount; i++)
        {
            var donutAnimation = this.donutAnimations[i];
            donutAnimation.MoveToWidget();
        }
    }
}
