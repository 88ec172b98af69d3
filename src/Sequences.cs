using DG.Tweening;
using UnityEngine;

public class Sequences : MonoBehaviour
{
    public Transform target;

    private void Start()
    {

        /* Our final sequence:
         -  Moves on Y while rotating
         -  Scales on Y
         -  Moves on X
         */


        // Here we're storing the sequence in a var, but in real world cases we don't need to, since we can just keep chaining directly
        Sequence s = DOTween.Sequence();
        s.Append(target.DOMoveY(2f, 1f));             // Appends a tween that moves on Y
        s.Join(target.DORotate(new Vector3(0, 135, 0), 1f, RotateMode.Fast));      // Joins the previous tween, so that they'll act together
        s.Append(target.DOScaleY(.2f, 1f));           // Scale on Y after the previous tweens are complete
        // Duration(true) includes loops, but none are set yet, so this is 1 + 1 = 2 seconds.
        s.Insert(0, target.DOMoveX(4f, s.Duration(true)).SetRelative());    // Insert a tween that moves on X from the beginning, and lasts the whole duration of the Sequence
        // Four yoyo loops run 8 seconds in total and, being an even count, end at the start state.
        s.SetLoops(4, LoopType.Yoyo);                 // Yoyo the whole sequence 4 times
    }

}
