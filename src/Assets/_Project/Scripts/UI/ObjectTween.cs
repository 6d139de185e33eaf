/*
 * Tweens a RectTransform's anchoredPosition from a start offset to zero over totalTime seconds,
 * optionally scaling from or to zero, and raises Finished once at the end. The factories add the
 * component and set _begin before its Start runs, and Start then snaps the rect to _begin. One
 * factory first reparents the object and leaves a placeholder at its old parent and pose,
 * destroyed when the tween finishes.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using Assets.Plugins.Syvavik.Utils;
public class ObjectTween : MonoBehaviour
{
    public delegate void finishedEvent();

    [ShowInInspector]
    private float _timeElapsed;
    private bool _finished;
    [ShowInInspector]
    private Vector2 _begin;
    [ShowInInspector]
    private Vector2 _end;

    public bool shrink;
    private Vector3 _sizeBegin;
    private Vector3 _sizeEnd;

    public event finishedEvent Finished;

    public float totalTime;
    public bool expand;

    public RectTransform rect;

    // Start is called before the first frame update
    void Start()
    {
        rect = transform as RectTransform;
        _timeElapsed = 0;
        _finished = false;
        // The end is always the anchored origin, so motion stops at the anchor point.
        _end = Vector2.zero;
        // shrink takes precedence when both shrink and expand are set.
        if(shrink)
        {
            _sizeBegin = transform.localScale;
            _sizeEnd = Vector3.zero;
        }
        else if(expand)
        {
            _sizeBegin = Vector3.zero;
            _sizeEnd = transform.localScale;
        }
        else
        {
            _sizeBegin = transform.localScale;
            _sizeEnd = transform.localScale;
        }
        
        rect.anchoredPosition = _begin;

    }

    // Update is called once per frame
    void Update()
    {
        if(_timeElapsed < totalTime)
        {
            _timeElapsed += Time.deltaTime;
            // The last step overshoots totalTime, but Lerp clamps t to 1, so the end values are
            // reached exactly.
            rect.anchoredPosition = Vector2.Lerp(_begin, _end, _timeElapsed / totalTime);
            transform.localScale = Vector3.Lerp(_sizeBegin, _sizeEnd, _timeElapsed / totalTime);

        }
        else if(!_finished)
        {
            // The flag makes Finished fire only once, even though Update keeps running.
            _finished = true;
            Finished?.Invoke();
        }
    }

    public static ObjectTween CreateTween(GameObject gameObject, float totalTime = .5f)
    {
        var tween = gameObject.AddComponent<ObjectTween>();
        tween.totalTime = totalTime;

        tween._begin = gameObject.transform.localPosition;

        return tween;
    }

    public static ObjectTween CreateTweenWithTempObject(GameObject go, GameObject newParent, float totalTime = .5f)
    {
        // The placeholder takes go's parent, world position and rotation before go moves to
        // newParent.
        var tempObject = new GameObject("TempObject", typeof(RectTransform));
        GeneralUtils.AbsorbTransform(tempObject.transform, go.transform);
        // Keeping the world position leaves go visually in place, and its new localPosition
        // becomes the start offset.
        go.transform.SetParent(newParent.transform, true);

        var tween = go.AddComponent<ObjectTween>();
        
        tween._begin = go.transform.localPosition;

        tween.totalTime = totalTime;

        tween.Finished += () =>
        {
            // The placeholder lives until the tween completes.
            Destroy(tempObject);
        };

        return tween;
    }


    public static ObjectTween CreateTween(GameObject go, GameObject start, float totalTime = .5f)
    {
        var tween = go.AddComponent<ObjectTween>();
        tween.totalTime = totalTime;

        // The world-space vector from go to start is used directly as the starting
        // anchoredPosition.
        tween._begin = start.transform.position - go.transform.position;

        return tween;
    }
}
