/*
 * Sends analytics events through Debug.LogEvent at game start, at game over, and whenever a move
 * beats the stored best number or chain length. Both bests are loaded from PlayerPrefs in Start
 * and written back as soon as they grow, so each record is logged once across sessions. Every
 * event carries the SessionHelper session value. All events reuse one parameter dictionary that is
 * cleared before it is filled.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class EventLogger : MonoBehaviour
{
    private int _maxReachedNumber;
    private int _maxChainLength;

    private readonly Dictionary<string, object> _actionParameters = new Dictionary<string, object>();

    protected void Awake()
    {
        MessageBroker.Default.Receive<HexMatch.GameStart>().Subscribe(OnNewGame).AddTo(this);
        MessageBroker.Default.Receive<HexMatch.GameResult>().Subscribe(OnGameOver).AddTo(this);
    }

    protected void Start()
    {
        _maxReachedNumber = PlayerPrefs.GetInt("meta_maxReached", 0);
        _maxChainLength = PlayerPrefs.GetInt("meta_maxChainLength", 0);

        // events
        SingletonMono<HexMatch>.Instance.move.SkipLatestValueOnSubscribe().Subscribe(OnUserAction);
    }

    private void OnNewGame(HexMatch.GameStart startData)
    {
        _actionParameters.Clear();
        _actionParameters.Add("session", SessionHelper.Session);

        Debug.LogEvent("game_start", _actionParameters);
    }

    private void OnGameOver(HexMatch.GameResult gameResult)
    {
        _actionParameters.Clear();
        _actionParameters.Add("session", SessionHelper.Session);
        // Score and play time are read from HexMatch when the result arrives, not taken from the
        // GameResult message.
        _actionParameters.Add("game_score", SingletonMono<HexMatch>.Instance.score.Value);
        _actionParameters.Add("game_time", SingletonMono<HexMatch>.Instance.gameTime.Value);
        Debug.LogEvent("game_over", _actionParameters);
    }

    private void OnUserAction(HexMatch.MoveData move)
    {
        // Example: with a stored best of 64, a move whose Next is 128 saves and logs 128, and a
        // later move reaching 64 logs nothing.
        if (_maxReachedNumber < move.Next)
        {
            _maxReachedNumber = move.Next;
            PlayerPrefs.SetInt("meta_maxReached", _maxReachedNumber);

            _actionParameters.Clear();
            _actionParameters.Add("session", SessionHelper.Session);
            _actionParameters.Add("max_number", _maxReachedNumber);

            Debug.LogEvent("max_number_reached", _actionParameters);
        }

        if (_maxChainLength < move.ChainLength)
        {
            _maxChainLength = move.ChainLength;
            PlayerPrefs.SetInt("meta_maxChainLength", _maxChainLength);

            _actionParameters.Clear();
            _actionParameters.Add("session", SessionHelper.Session);
            _actionParameters.Add("max_chain", _maxChainLength);
            Debug.LogEvent("max_chain_reached", _actionParameters);
        }
    }
}
