/*
 * Plays a scripted intro: it fades in from black, then reveals five picture panels in turn, each
 * slowly scaling and drifting in depth while localized lines type out in a single label, and
 * finally loads the "map" scene. The coroutine paces every step by waiting the time ShowText
 * returns, counted from the moment "voice_over_full" starts. Skip stops the coroutine and loads
 * the map straight away.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

public class Intro : MonoBehaviour
{


    public SpriteRenderer
        Black;

    public GameObject
        Intro01,
        Intro02,
        Intro03,
        Intro04,
        Intro05,
        btSkip;

    public TMPro.TextMeshProUGUI
        labelText;

    public ParticleSystem ParticleWrite;


    // Use this for initialization
    void Start()
    {
        labelText.gameObject.SetActive(false);
        Black.gameObject.SetActive(true);
        StartCoroutine(ShowIntro());
    }

    public void OnDisable()
    {
        // KillAll stops every DOTween tween, not only this object's, so no panel or label keeps
        // animating once this component is disabled.
        DOTween.KillAll();
    }

    IEnumerator ShowIntro()
    {

        btSkip.gameObject.SetActive(false);
        yield return
            new WaitForEndOfFrame();
        Intro02.gameObject.SetActive(false);
        Intro03.gameObject.SetActive(false);
        Intro04.gameObject.SetActive(false);
        Intro05.gameObject.SetActive(false);

        // The skip button starts 500 units right of its placed position, slides back after a 4 s
        // delay, and turns active only when that slide begins.
        btSkip.transform.Translate(500, 0, 0);
        btSkip.transform.DOLocalMoveX(-500, 1.0f).SetRelative().SetDelay(4.0f).OnStart(() => { btSkip.gameObject.SetActive(true); });

        // Black fades over 3 s after a 1 s delay, so the 4 s wait below ends just as the screen
        // clears.
        DOTween.ToAlpha(() => Black.color, x => Black.color = x, 0, 3).SetDelay(1);
        yield return
            new WaitForSeconds(4);

        MasterAudio.PlaySound("voice_over_full");

        Intro01.transform.DOScale(Vector3.one, 17f);
        Intro01.transform.DOLocalMove(new Vector3(0, 0, -1), 17f);

        // Each wait is Duration plus Delay; for "intro1_1" that is 9.6 + 0.7 = 10.3 s before the
        // next line replaces the text.
        yield return
            new WaitForSeconds(ShowText("intro1_1", 9.6f, 0.7f));

        yield return
            new WaitForSeconds(ShowText("intro1_2", 5.5f, 1.3f));


        Intro02.gameObject.SetActive(true);
        Intro02.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        // Each new panel starts transparent and fades in over 0.3 s; earlier panels stay active
        // underneath.
        DOTween.ToAlpha(() => Intro02.GetComponent<SpriteRenderer>().color,
            x => Intro02.GetComponent<SpriteRenderer>().color = x, 1, 0.3f);
        Intro02.transform.DOScale(Vector3.one, 16f);
        Intro02.transform.DOLocalMove(new Vector3(0, 0, -1), 10);

        yield return
            new WaitForSeconds(ShowText("intro2_1", 10, 0.3f));

        yield return
            new WaitForSeconds(ShowText("intro2_2", 6, 0.3f));

        Intro03.gameObject.SetActive(true);
        Intro03.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        DOTween.ToAlpha(() => Intro03.GetComponent<SpriteRenderer>().color,
            x => Intro03.GetComponent<SpriteRenderer>().color = x, 1, 0.3f);
        Intro03.transform.DOScale(Vector3.one, 15);
        Intro03.transform.DOLocalMove(new Vector3(0, 0, -3), 15);

        yield return
            new WaitForSeconds(ShowText("intro3_1", 8.7f, 0.7f));

        yield return
            new WaitForSeconds(ShowText("intro3_2", 5, 0.6f));


        Intro04.gameObject.SetActive(true);
        Intro04.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        DOTween.ToAlpha(() => Intro04.GetComponent<SpriteRenderer>().color,
            x => Intro04.GetComponent<SpriteRenderer>().color = x, 1, 0.3f);
        Intro04.transform.DOScale(Vector3.one, 30);
        Intro04.transform.DOLocalMove(new Vector3(0, 0, -4), 30);


        yield return
            new WaitForSeconds(ShowText("intro4_1", 1.5f, 0.8f));

        yield return
            new WaitForSeconds(ShowText("intro4_2", 7.5f, 0.9f));

        yield return
           new WaitForSeconds(ShowText("intro4_3", 6f, 0.6f));

        yield return
          new WaitForSeconds(ShowText("intro4_4", 8.5f, 0.6f));

        yield return
          new WaitForSeconds(ShowText("intro4_5", 3.4f, 0.3f));

        yield return
         new WaitForSeconds(ShowText("intro4_6", 0.5f, 0.3f));

        yield return
        new WaitForSeconds(ShowText("intro4_7", 0.5f, 0.6f));

        Intro05.gameObject.SetActive(true);
        Intro05.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        DOTween.ToAlpha(() => Intro05.GetComponent<SpriteRenderer>().color,
            x => Intro05.GetComponent<SpriteRenderer>().color = x, 1, 0.3f);

        Intro05.transform.DOScale(Vector3.one, 9f);
        Intro05.transform.DOLocalMove(new Vector3(0, 0, -5), 9);

        yield return
            new WaitForSeconds(ShowText("intro5_1", 4.5f, 0.8f));

        yield return
           new WaitForSeconds(ShowText("intro5_2", 5f, 0.9f));


        // The label fades over 1 s and the one-second wait lets that finish before the scene
        // changes.
        DOTween.ToAlpha(() => labelText.color,
            x => labelText.color = x, 0, 1f);

        yield return
            new WaitForSeconds(1);

        Loading.instance.LoadLevel("map");
    }

    /// <summary>
    /// Returns the time the caller should wait, not the typing time. Characters appear over a third
    /// of Duration, so with Duration 9 the line is fully shown at 3 s and stays readable for 6 s
    /// more plus Delay.
    /// </summary>
    public float ShowText(string Tag, float Duration, float Delay = 0.3f)
    {

        labelText.gameObject.SetActive(true);

        labelText.text = I2.Loc.LocalizationManager.GetTermTranslation(Tag);
        labelText.maxVisibleCharacters = 0;

        DOTween.To(() => labelText.maxVisibleCharacters, x => labelText.maxVisibleCharacters = x,
            labelText.text.Length, Duration / 3).SetEase(Ease.Linear);

        return Duration + Delay;
    }




    // Update is called once per frame
    void Update()
    {


    }


    /// <summary>
    /// Stopping the coroutine keeps ShowIntro from carrying on to its own LoadLevel call.
    /// </summary>
    public void Skip()
    {

        StopAllCoroutines();
        Loading.instance.LoadLevel("map");

    }

}
