using DG.Tweening;
using UnityEngine;

public class Basics : MonoBehaviour
{
    public Transform cubeA;
    public Transform cubeB;

    private void Start()
    {
        // DOTween is initialised before any tween is created, without recycling, and it logs only
        // errors.
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

        // Moves between two relative positions, looping back and forth seamlessly
        cubeA.DOMove(new Vector3(-2f, 2f, 0f), 1f).SetRelative().SetLoops(-1, LoopType.Yoyo);

        // We can do the exact same thing but applied to cubeB using a To tween with relative position instead of the Transform's dedicated methods
        DOTween.To(() => cubeB.position, x => cubeB.position = x, new Vector3(-2f, 2f, 0f), 1).SetRelative().SetLoops(-1, LoopType.Yoyo);
    }
}
