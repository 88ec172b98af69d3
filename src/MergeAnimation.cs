/*
 * Animator state hook for a merge: on entering, it moves the bubble's sprite to the parent cell
 * and turns it toward its own cell while hiding the label; on exiting, it resets the sprite's
 * local position and rotation.
 */
using UnityEngine;

public class MergeAnimation : StateMachineBehaviour
{
    Bubble _selfBubble;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, animatorStateInfo, layerIndex);

        if (_selfBubble == null)
        {
            _selfBubble = animator.gameObject.GetComponentInParent<Bubble>();
        }

        HexCell cell = _selfBubble.hexCell;

        Transform selfTransform = cell.containedBubble.bubble.transform;

        // Cells without a parent skip the move and rotation and keep their label visible.
        if (cell.parent == null)
        {
            return;
        }

        selfTransform.position = cell.parent.transform.position;
        Vector3 dir = (cell.transform.position - selfTransform.position).normalized;
        // Measured from straight down, so a cell directly below its parent gets 0 degrees and one
        // to its right gets 90.
        float angle = Vector2.SignedAngle(Vector2.down, dir);
        selfTransform.localEulerAngles = Vector3.forward * angle;

        cell.containedBubble.label.gameObject.SetActive(false);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);

        if (_selfBubble == null)
        {
            _selfBubble = animator.gameObject.GetComponentInParent<Bubble>();
        }

        HexCell cell = _selfBubble.hexCell;

        Transform selfTransform = cell.containedBubble.bubble.transform;
        selfTransform.localPosition = Vector3.zero;
        selfTransform.localEulerAngles = Vector3.zero;
    }
}
