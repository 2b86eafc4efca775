/*
 * Drives a big donut through bouncing arcs across road lanes, computing each position in closed
 * form rather than with physics forces. Init sets the floor, lane count and lane. FixedUpdate then
 * places the rigidbody on the current parabola. At each landing it draws a new upward speed from
 * the curve and may pick a new lane to drift toward during the next arc.
 */
using UnityEngine;


public class BigDonutAnimationController : MonoBehaviour
{
    [SerializeField]
    private AnimationCurve _startSpeedByTime;

    [SerializeField]
    private float _halfOfGravity;

    [SerializeField]
    private float _minSpeed;

    [SerializeField]
    private float _startSpeedHalfDispersion;

    [SerializeField]
    private PlayerCameraShake _camerShakeOnFloorCollision;

    [SerializeField]
    private PlayerCameraShake _camerShakeOnPlayerCollision;

    [SerializeField]
    private float _minSpeedForMoveByX;

    [SerializeField]
    private int _maxLineMoveByOneJump;

    private Rigidbody _cachedRigidBody;

    private float _floorY;

    private float _targetX;

    private float _startX;

    private float _startSpeedX;

    private float _startSpeedY;

    private int _lineCount;

    private int _currentLine;

    private float _startTime;

    private float _awakeTime;

    private bool isMoveDown = true;

    /// <summary>
    /// Starts from the donut's current x with no sideways speed. Setting enabled runs OnEnable if
    /// the component was off, which restarts both timers.
    /// </summary>
    public void Init(float floorY, int lineCount, int currentLine)
    {
        _startX = _targetX = this.transform.position.x;
        _startSpeedX = 0f;
        _currentLine = currentLine;
        _floorY = floorY;
        _lineCount = lineCount;
        enabled = true;
    }

    private void Awake()
    {
        _cachedRigidBody = GetComponent<Rigidbody>();
    }

    private void OnEnable()
    {
        // Both clocks restart here, so the first speed is the curve's value at time zero, without
        // the random dispersion that later bounces get.
        _startTime = _awakeTime = Time.time;
        _startSpeedY = _startSpeedByTime.Evaluate(GetTimeFromAwake());
    }

    private float GetTime()
    {
        return Time.time - _startTime;
    }

    private float GetTimeFromAwake()
    {
        return Time.time - _awakeTime;
    }

    private float GetStartSpeedByTime()
    {
        float startSpeedByTime = _startSpeedByTime.Evaluate(GetTimeFromAwake());
        // The curve is sampled at the time since enabling, so bounce speed follows the curve over
        // the donut's lifetime, plus or minus the half dispersion.
        return Random.Range(startSpeedByTime - _startSpeedHalfDispersion, startSpeedByTime + _startSpeedHalfDispersion);
    }

    public void ShakeCameraWithPlayerCollision()
    {
        GamePlay.playerCamera.AddCameraShake(_camerShakeOnPlayerCollision);
    }

    private void FixedUpdate()
    {
        // Once a bounce starts at or below _minSpeed, no new speed is drawn, so the donut rests at
        // its target lane until it is re-enabled.
        if (_startSpeedY <= _minSpeed)
        {
            _cachedRigidBody.MovePosition(new Vector3(_targetX, _floorY, transform.position.z));
            return;
        }

        float time = GetTime();
        // Height above the floor is v*t - h*t^2; for example, v = 10 and h = 5 give 5 at t = 1 and
        // the floor again at t = 2.
        float posY = _floorY + (_startSpeedY * time - _halfOfGravity * Mathf.Pow(GetTime(), 2));
        float posX = _startX + _startSpeedX * time;

        _cachedRigidBody.MovePosition(new Vector3(posX, posY, transform.position.z));
        if (Mathf.Abs(posX - _targetX) < 0.05f)
        {
            _startSpeedX = 0;
            _startX = _targetX;
        }

        // At t = 0 the formula gives exactly the floor, so the 0.1 s guard keeps a fresh bounce
        // from counting as a landing.
        if (posY <= _floorY && time > 0.1f)
        {
            if (GamePlay.state == GamePlay.State.PlayingGame)
            {
                GamePlay.playerCamera.AddCameraShake(_camerShakeOnFloorCollision);
                SoundManager.instance.PlaySfx2D(SoundEffect.BigDonutHitTheGround);
            }

            _startTime = Time.time;
            _startSpeedY = GetStartSpeedByTime();
            _startX = transform.position.x;

            float jumpTime = CalculateJumpTime();

            if (jumpTime > 0 && _startSpeedY > 0 && _startSpeedY > _minSpeedForMoveByX)
            {
                SetupNextLineMovement(jumpTime);
            }
            else
            {
                _targetX = _startX;
                _startSpeedX = 0;
            }
        }
    }

    private float CalculateJumpTime()
    {
        // Flight time of the arc is 2v/g with g = 2h; for example, v = 10 and h = 5 give 2 s.
        return 2 * (_startSpeedY) / (2 * _halfOfGravity);
    }

    private void SetupNextLineMovement(float jumpTime)
    {
        int laneIndex = GetNextLaneIndex();

        if (laneIndex == _currentLine)
        {
            _startSpeedX = 0;
            _targetX = transform.position.x;
        }
        else
        {
            _currentLine = laneIndex;
            _targetX = Road.instance.GetLaneOffset(_currentLine);
            // Sideways speed is spread over the whole flight so the donut reaches the lane as it
            // lands; 3 units over 2 s gives 1.5 per second.
            _startSpeedX = (_targetX - transform.position.x) / jumpTime;
        }
    }

    private int GetNextLaneIndex()
    {
        // Upper bound is exclusive, hence +1; the result is clamped to the lane count.
        return Mathf.Clamp(_currentLine + Random.Range(-_maxLineMoveByOneJump, _maxLineMoveByOneJump + 1), 0, _lineCount - 1);
    }
}
