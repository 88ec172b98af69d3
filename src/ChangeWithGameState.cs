/*
 * Shows or hides Container when HexMatch's isGameOver becomes false (PlayAction) or true
 * (GameOverAction). DoNothing means no subscription for that state.
 */
using UnityEngine;
using UniRx;

public class ChangeWithGameState : MonoBehaviour
{
    public enum Action
    {
        DoNothing,
        Show,
        Hide
    }

    public GameObject Container;

    public Action PlayAction;
    public Action GameOverAction;

    protected void Awake()
    {
        // Without a Container the object is deactivated, so Start never runs and never subscribes
        // with a null target.
        if (Container == null)
        {
            Debug.LogError("Container is not defined", gameObject);
            gameObject.SetActive(false);
        }
    }

    protected void Start ()
    {
        if (PlayAction != Action.DoNothing)
        {
            SingletonMono<HexMatch>.Instance.isGameOver.Where(s => !s).Subscribe(s => { Container.SetActive(PlayAction == Action.Show); });
        }

        if (GameOverAction != Action.DoNothing)
        {
            SingletonMono<HexMatch>.Instance.isGameOver.Where(s => s).Subscribe(_ => { Container.SetActive(GameOverAction == Action.Show); });
        }
    }
}
