using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's command for the current frame: a swipe that ended this frame.
/// It is worked out once per frame by whoever asks first, and is None while the game is paused.
/// </summary>
public class PlayerInput : SingletonMonoBehaviour<PlayerInput>
{
    // Shortest swipe, in pixels, that counts as a command.
    [SerializeField] private float swipeThreshold = 50f;

    private readonly Dictionary<int, Vector2> _touchStarts = new Dictionary<int, Vector2>();
    private PlayerInputEvent _currentEvent;
    private int _eventFrame = -1;

    public PlayerInputEvent currentEvent
    {
        get
        {
            ReadFrame();
            return _currentEvent;
        }
    }

    /// <summary>
    /// Reads the frame even when nobody asks, so the start of a swipe is never missed.
    /// </summary>
    private void Update()
    {
        ReadFrame();
    }

    private void ReadFrame()
    {
        if (_eventFrame == Time.frameCount)
        {
            return;
        }
        _eventFrame = Time.frameCount;

        if (GamePlay.isPaused)
        {
            // A swipe begun before the pause does not count after it.
            _touchStarts.Clear();
            _currentEvent = PlayerInputEvent.None;
            return;
        }

        _currentEvent = ReadSwipe();
    }

    /// <summary>
    /// Keeps where each finger went down; a finger lifted far enough from there gives the direction
    /// of the longer axis. Only the first such swipe of the frame counts.
    /// </summary>
    private PlayerInputEvent ReadSwipe()
    {
        PlayerInputEvent result = PlayerInputEvent.None;
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            if (touch.phase == TouchPhase.Began)
            {
                _touchStarts[touch.fingerId] = touch.position;
            }
            else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                Vector2 start;
                if (!_touchStarts.TryGetValue(touch.fingerId, out start))
                {
                    continue;
                }
                _touchStarts.Remove(touch.fingerId);

                Vector2 delta = touch.position - start;
                if (touch.phase == TouchPhase.Canceled || result != PlayerInputEvent.None || delta.magnitude <= swipeThreshold)
                {
                    continue;
                }
                if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
                {
                    result = delta.x < 0f ? PlayerInputEvent.MoveLeft : PlayerInputEvent.MoveRight;
                }
                else
                {
                    result = delta.y > 0f ? PlayerInputEvent.SpeedUp : PlayerInputEvent.SlowDown;
                }
            }
        }
        return result;
    }
}
