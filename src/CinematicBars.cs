/*
 * Slides a pair of letterbox bars between a hidden position at anchored y 0 and a shown position,
 * which is the position each bar has when Start runs. SetActive stops any running slide and starts
 * a new one toward the requested state. The new slide resumes from the current fraction, so
 * reversing halfway does not jump. Both coroutines run on unscaled time, so the bars keep moving
 * while Time.timeScale is 0, and they share SlideCoroutine so that only one slide runs at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CinematicBars : MonoBehaviour
{
    /// <summary>
    /// The first instance to wake keeps this reference; later instances leave it unchanged but are
    /// not destroyed.
    /// </summary>
    public static CinematicBars Instance;

    [Header("Bars")]
    [SerializeField] private RectTransform Bar_Up;
    /// <summary>
    /// Captured in Start, so whatever anchored position the bar has then counts as fully shown
    /// (progress 1).
    /// </summary>
    private Vector3 Bar_UpStart;
    [SerializeField] private RectTransform Bar_Down;
    private Vector3 Bar_DownStart;

    [SerializeField] private float slideRate = 1f;
    private Coroutine SlideCoroutine;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Clears the static reference only if it still points here, so destroying a second instance
    /// leaves the first registered.
    /// </summary>
    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        if (Bar_Up != null)
        {
            Bar_UpStart = Bar_Up.anchoredPosition;
        }
        if (Bar_Down != null)
        {
            Bar_DownStart = Bar_Down.anchoredPosition;
        }
    }

    public void SetActive(bool active)
    {
        if (SlideCoroutine != null)
        {
            StopCoroutine(SlideCoroutine);
            SlideCoroutine = null;
        }
        if (active)
        {
            // Progress is read from the upper bar alone: with a shown y of 100 and a current y of
            // 50 it resumes at 0.5, and at slideRate 1 finishes in 0.5 unscaled seconds; the lower
            // bar is assumed to be at the same fraction.
            SlideCoroutine = StartCoroutine(SlideIn(Math.Clamp(Bar_Up.anchoredPosition.y / Bar_UpStart.y, 0, 1)));
        }
        else
        {
            SlideCoroutine = StartCoroutine(SlideOut(Math.Clamp(Bar_Up.anchoredPosition.y / Bar_UpStart.y, 0, 1)));
        }
    }

    private IEnumerator SlideIn(float currentProgress)
    {
        Bar_Up.gameObject.SetActive(true);
        Bar_Down.gameObject.SetActive(true);

        float progress = currentProgress;
        // The position is written before progress grows, so the last frame in the loop can fall
        // short of 1; the assignments after the loop snap both bars exactly to their shown
        // positions.
        while (progress < 1)
        {
            Bar_Up.anchoredPosition = new Vector3(0, Bar_UpStart.y * progress, Bar_UpStart.z);
            Bar_Down.anchoredPosition = new Vector3(0, Bar_DownStart.y * progress, Bar_DownStart.z);
            progress += slideRate * Time.unscaledDeltaTime;
            yield return null;
        }
        Bar_Up.anchoredPosition = new Vector3(0, Bar_UpStart.y, Bar_UpStart.z);
        Bar_Down.anchoredPosition = new Vector3(0, Bar_DownStart.y, Bar_DownStart.z);
        // Cleared on completion so a later SetActive has no finished coroutine to stop.
        SlideCoroutine = null;
    }

    private IEnumerator SlideOut(float currentProgress)
    {
        // Re-enabled first in case the bars were hidden, so a slide out that starts from a hidden
        // state still runs visibly before it hides them again.
        Bar_Up.gameObject.SetActive(true);
        Bar_Down.gameObject.SetActive(true);
        float progress = currentProgress;
        while (progress > 0)
        {
            Bar_Up.anchoredPosition = new Vector3(0, Bar_UpStart.y * progress, Bar_UpStart.z);
            Bar_Down.anchoredPosition = new Vector3(0, Bar_DownStart.y * progress, Bar_DownStart.z);
            progress -= slideRate * Time.unscaledDeltaTime;

            yield return null;
        }
        Bar_Up.anchoredPosition = new Vector3(0,0, Bar_UpStart.z);
        Bar_Down.anchoredPosition = new Vector3(0,0, Bar_DownStart.z);
        SlideCoroutine = null;
        // Both bars are deactivated only after they reach y 0, so SlideIn must reactivate them
        // before it moves them.
        Bar_Up.gameObject.SetActive(false);
        Bar_Down.gameObject.SetActive(false);
    }
}
