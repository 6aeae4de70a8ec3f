/*
 * Fades the alpha of this object's Image between 0 and 1 over fadeTime seconds, using coroutines
 * that step once per frame. Fade waits fadeDelay, flips fadingOut, moves the alpha in the new
 * direction and can then quit or load scene index 1. FadeInAndOut raises the alpha, holds for half
 * a second and lowers it again. The shared fadingOut flag sets the direction, and changing it from
 * Reset or another coroutine ends a running loop on its next frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ImageFade : MonoBehaviour
{
    public float fadeTime;
    public bool fadeOnStart;
    public float fadeDelay;
    public bool quitOnFade;
    public bool loadOnFade;

    public bool fadingOut;
    Image imgComp;

    // Use this for initialization
    void Start()
    {
        // The Image is enabled whether or not a fade starts here.
        imgComp = GetComponent<Image>();
        if (fadeOnStart)
        {
            StartCoroutine(Fade());
        }
        imgComp.enabled = true;
    }

    public IEnumerator Fade()
    {
        float timer = 0;

        yield return new WaitForSeconds(fadeDelay);
        // Each call reverses direction, so a first call with fadingOut false brightens to opaque.
        fadingOut = !fadingOut;

        if (fadingOut)
        {
            // The timer climbs to 1 in fadeTime seconds.
            while (timer < 1 && fadingOut)
            {
                Color temp = imgComp.color;
                temp.a = timer;
                imgComp.color = temp;
                // At fadeTime 2 and 60 fps each step adds about 0.0083, about 120 frames in all;
                // alpha is written before the step, so the last value is just under 1.
                timer += Time.deltaTime / fadeTime;
                // A zero-second wait resumes on the next frame.
                yield return new WaitForSeconds(0);
            }
            // These run even when the loop ended early because fadingOut flipped.
            if (quitOnFade)
            {
                print("Quitting...");
                Application.Quit();
            }
            if (loadOnFade)
            {
                print("Loading...");
                Application.LoadLevel(1);
            }
        }
        else
        {
            // Counts down from 1; a flip of fadingOut elsewhere stops the loop early.
            timer = 1;
            // Alpha is written before the step, so the last value is the last timer at or above 0,
            // not exactly 0.
            while (timer >= 0 && !fadingOut)
            {
                Color temp = imgComp.color;
                temp.a = timer;
                imgComp.color = temp;
                timer -= Time.deltaTime / fadeTime;
                yield return new WaitForSeconds(0);
            }
                if (quitOnFade)
                {
                    print("Quitting...");
                    Application.Quit();
                }
                if (loadOnFade)
                {
                    print("Loading...");
                    Application.LoadLevel(1);
                }
        }
    }

    public void FadeNow(float input)
    {
        StartCoroutine(FadeInAndOut(input));
    }

    public IEnumerator FadeInAndOut(float input)
    {
        float timer = 0;

        yield return new WaitForSeconds(input);
        // Set just before the check, so the brightening branch always runs.
        fadingOut = true;

        if (fadingOut)
        {
            // As in Fade, this climbs to 1, so the length is fadeTime seconds.
            while (timer < 1 && fadingOut)
            {
                Color temp = imgComp.color;
                temp.a = timer;
                imgComp.color = temp;
                timer += Time.deltaTime / fadeTime;
                yield return new WaitForSeconds(0);
            }
            // Clearing the flag lets the darkening loop run; a Reset during the half-second hold
            // sets it again and skips that loop.
            fadingOut = false;
        }

        yield return new WaitForSeconds(.5f);

        if (!fadingOut)
        {
            timer = 1;
            while (timer >= 0 && !fadingOut)
            {
                Color temp = imgComp.color;
                temp.a = timer;
                imgComp.color = temp;
                timer -= Time.deltaTime / fadeTime;
                yield return new WaitForSeconds(0);
            }
        }
    }

    /// <summary>
    /// Flips direction and clears alpha at once; running coroutines are not stopped but leave their
    /// loops when they see the flip.
    /// </summary>
    public void Reset()
    {
        fadingOut = !fadingOut;
        imgComp.color = new Color(imgComp.color.r, imgComp.color.g, imgComp.color.b, 0);
    }

    /// <summary>
    /// Only sets the flag that Fade checks once its loop ends; like LoadOnFade, it is not called in
    /// this class.
    /// </summary>
    void QuitOnFade()
    {
        quitOnFade = true;
    }

    void LoadOnFade()
    {
        loadOnFade = true;
    }

}
