/*
 * Animator state hook that, on entering, applies the bubble cell's pending color or gives it a
 * random spawn color when nothing is applied, and shows the bubble's label on leaving the state.
 */
using UnityEngine;

public class CreateAnimation : StateMachineBehaviour
{
    Bubble _selfBubble;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, animatorStateInfo, layerIndex);

        // The bubble lookup is cached after the first entry.
        if (_selfBubble == null)
        {
            _selfBubble = animator.gameObject.GetComponentInParent<Bubble>();
        }

        if(!_selfBubble.hexCell.ApplyColor())
        {
            _selfBubble.hexCell.SetColor(SingletonMono<HexMatch>.Instance.SpawnColorStrategy.GetRandomColor());
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);

        _selfBubble.label.gameObject.SetActive(true);
    }
}
