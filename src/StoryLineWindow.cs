/*
 * Drives one dialog window. A show animation opens and closes the whole window, and a separate
 * lines-box animation frames each message while its lines are written into a sprite font one after
 * another. ShowWindow and HideWindow set IsAnimating, play the show animation forward or back, and
 * subscribe a one-shot handler that clears the flag and raises WindowOpened or WindowClosed when
 * the animation ends. PlayMessage starts a coroutine that steps through a message's lines and
 * returns how long the caller should wait before the next message.
 */
using UnityEngine;
using System;
using System.Collections;

public class StoryLineWindow : MonoBehaviour
{
    public Material avatarMaterial;
    public exSpriteFontLayout linesFont;
    public TextDisplayMode textDisplayMode;

    public GameObjectAnimation showAnimation;
    public GameObjectAnimation linesBoxAnimation;

    public bool IsAnimating { get; private set; }

    public event Action WindowOpened;
    public event Action WindowClosed;

    private void Start()
    {
        showAnimation.Rewind();
        linesBoxAnimation.Rewind();
    }

    private void HandleButtonUp(Button obj)
    {
        linesBoxAnimation.PlayReverse();
    }

    private void HandleButtonDown(Button obj)
    {
        linesBoxAnimation.Play();
    }

    public void DisplayText(string dialogLine)
    {
        linesFont.SetText(dialogLine);
    }

    public void ShowWindow()
    {
        if (showAnimation.IsDefined)
        {
            IsAnimating = true;
            // The handler removes itself when it fires, so each call listens only for the next
            // finish of the show animation.
            showAnimation.AnimationFinished += HandleAnimationFinishedOpening;
            showAnimation.Play();
        }
    }

    public void HideWindow()
    {
        if (showAnimation.IsDefined)
        {
            IsAnimating = true;
            showAnimation.AnimationFinished += HandleAnimationFinishedClosing;
            showAnimation.PlayReverse();
            linesBoxAnimation.Stop();
            linesBoxAnimation.Rewind();
            // Stopping coroutines here keeps a running DisplayAllLines from writing further lines
            // into a window that is closing.
            StopAllCoroutines();
        }
    }

    /// <summary>
    /// Requires at least one entry in line.lines, because the first one is shown at once. The
    /// result is the sum of the per-line times plus the lines-box animation time. For example,
    /// times of 0.5 and 0.86 with a 0.3 s animation give 1.66 s. The reverse play at the end of
    /// DisplayAllLines is not part of that sum.
    /// </summary>
    public float PlayMessage(StoryLevelElement.LineData line)
    {
        linesBoxAnimation.Rewind();
        linesBoxAnimation.Play();

        linesFont.SetText(TextUtils.ApplyDisplayMode(line.lines[0], textDisplayMode), true);
        float totalWaitTime = 0;

        float[] waitTimes = CalculateLineTimes(line);

        for (int i = 0; i < waitTimes.Length; i++)
        {
            totalWaitTime += waitTimes[i];
        }

        // The coroutine first waits out the box animation, which matches the extra animationTime
        // added to the returned value.
        StartCoroutine(DisplayAllLines(linesBoxAnimation.animationTime, line, waitTimes));

        return totalWaitTime + linesBoxAnimation.animationTime;
    }

    private IEnumerator DisplayAllLines(float animationDelay, StoryLevelElement.LineData line, float[] lineTimes)
    {
        yield return StartCoroutine(Util.WaitForSecondsRealTime(animationDelay));

        for (int i = 0; i < line.lines.Length; i++)
        {
            linesFont.SetText(TextUtils.ApplyDisplayMode(line.lines[i], textDisplayMode), true);

            yield return StartCoroutine(Util.WaitForSecondsRealTime(lineTimes[i]));
        }

        linesBoxAnimation.PlayReverse();
    }

    /// <summary>
    /// Counts words as runs of whitespace plus one, so "one  two three" has two runs and three
    /// words. Each line lasts wordCount / worldsPerSecond seconds, but never less than
    /// minimumLineTime. With 3.5 and 0.5 that is 0.86 s here. An empty line counts as one word,
    /// 0.29 s, and so gets 0.5 s. Leading or trailing whitespace counts as an extra word.
    /// </summary>
    private float[] CalculateLineTimes(StoryLevelElement.LineData line)
    {
        float[] times = new float[line.lines.Length];

        for (int i = 0; i < line.lines.Length; i++)
        {
            int wordCount = 0;

            for (int j = 0; j < line.lines[i].Length; j++)
            {
                if (char.IsWhiteSpace(line.lines[i][j]))
                {
                    wordCount++;

                    // Skipping the rest of a whitespace run makes consecutive whitespace count
                    // once.
                    while (j < line.lines[i].Length - 1 && char.IsWhiteSpace(line.lines[i][j + 1]))
                    {
                        j++;
                    }
                }
            }

            wordCount++;

            times[i] = Mathf.Max(StoryManager.Instance.minimumLineTime, wordCount / StoryManager.Instance.worldsPerSecond);
        }

        return times;
    }

    public void HideMessage()
    {
        linesBoxAnimation.PlayReverse();
    }

    private void HandleAnimationFinishedClosing(GameObjectAnimation obj)
    {
        IsAnimating = false;
        showAnimation.AnimationFinished -= HandleAnimationFinishedClosing;

        OnWindowClosed();
    }

    private void HandleAnimationFinishedOpening(GameObjectAnimation obj)
    {
        IsAnimating = false;
        showAnimation.AnimationFinished -= HandleAnimationFinishedOpening;

        OnWindowOpened();
    }

    private void OnWindowOpened()
    {
        if (WindowOpened != null)
        {
            WindowOpened();
        }
    }

    private void OnWindowClosed()
    {
        if (WindowClosed != null)
        {
            WindowClosed();
        }
    }
}
