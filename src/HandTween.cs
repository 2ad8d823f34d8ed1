/*
 * Moves a UI pointer back and forth between two points in a loop, and can swap its sprite near one
 * end of each sweep. SetTweener sets the center, offset and starting phase. SetRotation turns the
 * pointer and resets its sprite. Update moves it each frame while tweening is on.
 */
using UnityEngine;
using UnityEngine.UI;


public class HandTween : MonoBehaviour
{
    RectTransform tr;
    Vector2 center, offset;
    bool DoTween;
    int dir = 1;
    float timer;
    public float speed;

    bool ChangeSprite;
    public Sprite Hand;
    public Sprite HandWithCircle;
    Image HandImage;

    void Start()
    {
        HandImage = GetComponent<Image>();
        tr = GetComponent<RectTransform>();
    }

    public void SetTweener(Vector2 Center, Vector2 Offset, bool StartTween, bool changeSprite = false, float timerStart = 0)
    {
        // The transform is fetched here as well, so this works even if Start has not run yet.
        if (tr == null)
        {
            tr = GetComponent<RectTransform>();
        }
        tr.anchoredPosition = center = Center;
        offset = Offset;
        DoTween = StartTween;
        timer = timerStart;

        ChangeSprite = changeSprite;
    }

    public void SetRotation(Vector3 angles)
    {
        if (tr == null)
        {
            tr = GetComponent<RectTransform>();
        }
        tr.localRotation = Quaternion.Euler(angles);

        if (HandImage == null) {
            HandImage = GetComponent<Image>();
        }

        if (HandImage.sprite != Hand)
        {
            HandImage.sprite = Hand;
        }

    }

    // Update is called once per frame
    void Update()
    {
        if (DoTween)
        {
            // timer runs from 0 to 1 and back. Lerp clamps it, so an overshoot holds the end
            // point. With center (0,0) and offset (10,0), the hand moves between (10,0) and
            // (-10,0).
            tr.anchoredPosition = Vector2.Lerp(center+offset, center - offset, timer);
            if (Time.deltaTime > 0)
            {
                timer += Time.deltaTime * dir * speed;
            }
            else
            {
                // When frame time is zero, as with a time scale of 0, a fixed 0.08 per frame keeps
                // it moving.
                timer += 0.08f * dir * speed;
            }

            if(ChangeSprite)
            {
                if(timer > 0.95f)
                {
                    if (HandImage.sprite != HandWithCircle)
                    {
                        HandImage.sprite = HandWithCircle;
                    }
                }
                else if (timer <= 0.95f)
                {
                    if (HandImage.sprite != Hand)
                    {
                        HandImage.sprite = Hand;
                    }
                }
            }

            // The direction flips only after timer crosses an end, so timer can sit just past 1 or
            // below 0 for a frame.
            if (timer >= 1)
            {
                dir = -1;
            }
            else if (timer <= 0)
            {
                dir = 1;
            }
        }
    }
}
