/*
 * Positions and fades one faint background stripe. Start builds the color palette and sets the
 * width of the area in local units, so RunAnimation must run after Start. Each RunAnimation call
 * picks a spot, a width and a color, then starts a coroutine that narrows the stripe to nothing
 * after a random pause.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

public class BackgroundLine : MonoBehaviour
{
    BackgroundLineState backgroundState;
    Image image;

    Vector3 linePos = Vector3.zero;
    float screenWidth;
    float startWidth;
    float endWidth;
    List<Color> colors;
    Color color;

    // Use this for initialization
    void Start ()
    {
        // A half-width of 240 and a quarter of 120 set the bands that RunAnimation picks x from.
        screenWidth = 480;
        image = this.gameObject.GetComponent<Image>();

        colors = new List<Color>();

        color = Color.white;
        // Every palette color gets alpha 15/255, about 6%, so the stripes stay faint.
        color.a = 15f / 255;
        colors.Add(color);

        color = Color.green;
        color.a = 15f / 255;
        colors.Add(color);

        color = Color.cyan;
        color.a = 15f / 255;
        colors.Add(color);

        color = Color.yellow;
        color.a = 15f / 255;
        colors.Add(color);
    }

    public void RunAnimation()
    {
        // 80% of stripes land in the middle half, with x in [-120, 120]; the rest split evenly
        // between the two outer quarters.
        if (RandomByPercent(80))
        {
            linePos.x = Random.Range(-screenWidth / 4, screenWidth / 4);
        }
        else
        {
            if (RandomByPercent(50))
            {
                linePos.x = Random.Range(-screenWidth / 2, -screenWidth / 4);
            }
            else
            {
                linePos.x = Random.Range(screenWidth / 4, screenWidth / 2);
            }
        }
        startWidth = Random.Range(0f, 70f);
        endWidth = 0;

        int colorPos = Random.Range(0, colors.Count);
        image.color = colors[colorPos];
        transform.localPosition = linePos;

        StartCoroutine(_RunAnimation(0.3f));
    }

    IEnumerator _RunAnimation(float timer)
    {
        float ranDelay = Random.Range(0f, 100f) / 100f;
        yield return new WaitForSeconds(ranDelay);

        if (timer > 0.0f)
        {
            float t = 0.0f;
            // delta is fixed once from a single frame's time: at 0.02 s a frame, 0.02 / 0.3 ≈
            // 0.067, which takes about 15 frames. Lerp clamps t, so the last step lands exactly on
            // endWidth.
            float delta = Time.deltaTime / timer;

            // Changes
            while (t < 1.0f)
            {
                t += delta;
                float width = Mathf.Lerp(startWidth, endWidth, t);
                image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
                yield return null;
            }
        }
    }

    bool RandomByPercent(int percent)
    {
        int randomPercent = Random.Range(0, 100);
        // Random.Range on ints excludes the top value and gives 0 to 99, so percent 80 matches 80
        // of 100 values; 0 never matches and 100 always does.
        if (randomPercent >= 0 && randomPercent < percent)
        {
            return true;
        }

        return false;
    }
}
