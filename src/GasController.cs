/*
 * Plays a gas burst once. Sound and particles start together, the sound stops after the particle
 * system's main duration, and the object is destroyed once no particles remain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GasController : MonoBehaviour
{

    ParticleSystem par;
    AudioSource aud;

    // Use this for initialization
    void Start()
    {
        par = GetComponent<ParticleSystem>();
        aud = GetComponent<AudioSource>();
    }

    public IEnumerator StartGas()
    {
        aud.Play();
        par.Play();
        
        yield return new WaitForSeconds(par.main.duration);
        aud.Stop();
        while (par.IsAlive())
        {
            yield return null;
        }
        Destroy(gameObject);
    }
}
