/*
 * Scales the object from 0.3 to 0.57 over 0.1 seconds whenever ActiveAnim resets the timer;
 * Prepare snaps it back small.
 */
using UnityEngine;

public class HitShadowAnim : MonoBehaviour
{
    /// <summary>
    /// Starting past the 0.1 second duration keeps Update idle until ActiveAnim.
    /// </summary>
    float t = 1;
    float time = 0.1f;
    Vector3 start = new Vector3(0.3f,0.3f,1);
    Vector3 end = new Vector3(0.57f, 0.57f, 1);
	
    public void Prepare()
    {
        transform.localScale = start;
    }

    public void ActiveAnim()
    {
        t = 0;
    }

    void Update()
    {
        if(t < time)
        {
            t += Time.deltaTime;
            transform.localScale = Vector3.Lerp(start, end, t / time);
        }
    }
}
