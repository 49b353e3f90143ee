/*
 * Plays the attached particle system once, then after its main duration returns this object
 * through Recycle.
 */
using System.Collections;
using UnityEngine;

public class BoostGemEffect : MonoBehaviour
{
    private ParticleSystem particle;
    public void Init()
    {
        particle = gameObject.GetComponent<ParticleSystem>();
        particle.Play();
        StartCoroutine(Destroy(particle.main.duration));
    }
    private IEnumerator Destroy(float delay)
    {
        yield return new WaitForSeconds(delay);

        this.Recycle();
    }
}
