/*
 * On entering its animator state, pulses the label to 1.2 scale and back over the state's length,
 * and during the second half fades the bubble to the color at the cell's new color index, applying
 * it to the cell once the fade completes.
 */
using UnityEngine;
using DG.Tweening;

public class MergeCompleteAnimation : StateMachineBehaviour
{
    Bubble _selfBubble;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, animatorStateInfo, layerIndex);

        if (_selfBubble == null)
        {
            _selfBubble = animator.gameObject.GetComponentInParent<Bubble>();
        }

        float duration = animatorStateInfo.length / 2;

        Sequence sequence = DOTween.Sequence();
        sequence.Append(_selfBubble.label.transform.DOScale(Vector3.one * 1.2f, duration));
        sequence.Append(_selfBubble.label.transform.DOScale(Vector3.one, duration));

        HexCell cell = _selfBubble.hexCell;
        _selfBubble.bubble.DOColor(SingletonMono<HexMatch>.Instance.GameSettings.Colors[cell.newColorIndex], duration).SetDelay(duration)
        .OnComplete(() =>
        {
            cell.ApplyColor();
        });
    }
}
