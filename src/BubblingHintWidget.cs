/*
 * Shows a single hint bubble. It sets the label, replays the position tween and sizes the
 * background sprite to fit the text. When the tween finishes it hides itself and clears isUse,
 * which lets the panel reuse it.
 */
using UnityEngine;

public class BubblingHintWidget : MonoBehaviour
{
    public UILabel massgeLabel;
    public UISprite uisp;
    public TweenPosition tp;

    public bool isUse;

    public void ShowHint(string hint)
    {
        isUse = true;
        gameObject.SetActive(true);

        massgeLabel.text = hint;
        tp.ResetToBeginning();
        tp.PlayForward();

        string[] hintStrs = hint.Split('\n');
        int line = hintStrs.Length;

        // The label is processed first so that width reflects the new text before it is read.
        massgeLabel.ProcessText();
        int massgeLabelWith = massgeLabel.width;
        // Adds 70 to the label width. For example, a label 200 wide gives a sprite 270 wide.
        int width = massgeLabelWith - 30 + 100;
        // A single line gives a height of 100, and each extra '\n' adds 24. Three lines give 148.
        int height = (line - 1) * 24 + 100;

        uisp.height = height;
        uisp.width = width;

        EventDelegate ed = null;
        // The handler is captured in ed so it can remove itself. Without that, handlers would pile
        // up each time the widget is reused.
        ed = tp.AddOnFinished(() =>
        {
            tp.RemoveOnFinished(ed);
            isUse = false;
            gameObject.SetActive(false);
        });
    }
 }
