/*
 * Picks spawn colour indices so that the board drifts toward geometric weights, where index i
 * weighs 1/2^i, normalised over 0 to the maximum index. Counters track how many cells hold each
 * colour. A colour stays a candidate only while its share of the counted total does not exceed its
 * weight, and one candidate is picked uniformly. GetState and RestoreState move the counters
 * through a serialisable form, so saved games keep their balance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SpawnStrategy
{
    [Serializable]
    public class State
    {
        [Serializable]
        public class TupleIntToInt
        {
            public int Key;
            public int Value;
        }
        
        public int MinColorIndex;
        public int MaxColorIndex;
        public List<TupleIntToInt> Counters;
    }
    
    private int _minColorIndex;
    private int _maxColorIndex;
    private int _maxAvailableColor;

    /// <summary>
    /// Target share per index; _selectedCount holds how many cells of each index are counted, and
    /// _totalSelected holds their sum.
    /// </summary>
    private Dictionary<int, float> _baseLine;
    private Dictionary<int, int> _selectedCount;
    private float _totalSelected;
    
    public SpawnStrategy()
    {
        _baseLine = new Dictionary<int, float>();
        _selectedCount = new Dictionary<int, int>();
    }

    /// <summary>
    /// Counters exist for indices below maxAvailableColor, and GetRandomColor reads a counter for
    /// every index up to spawnColor, so maxAvailableColor must exceed spawnColor.
    /// </summary>
    public void Init(int maxAvailableColor, int spawnColor)
    {
        _baseLine.Clear();
        _selectedCount.Clear();
        
        _maxAvailableColor = maxAvailableColor;
        _totalSelected = 0;
        
        _minColorIndex = 0;
        _maxColorIndex = spawnColor;
        
        for (int i = 0; i < _maxAvailableColor; i++)
        {
            _selectedCount[i] = 0;
        }
        
        UpdateBaseline();
    }

    /// <summary>
    /// Maximum index 2 gives weights 1, 0.5 and 0.25 over a total of 1.75, or about 0.571, 0.286
    /// and 0.143.
    /// </summary>
    private void UpdateBaseline()
    {
        float total = 0f;
        for (int i = 0; i <= _maxColorIndex; i++)
        {
            float baseline = 1f / Mathf.Pow(2, i);
            total += baseline;
            _baseLine[i] = baseline;
        }
        
        for (int i = 0; i <= _maxColorIndex; i++)
        {
            _baseLine[i] /= total;
        }
    }

    /// <summary>
    /// Rebases the counters on the board for this step: each colour counts the cells that stay
    /// (bubble not dirty), so the refills pull the board toward the baseline weights.
    /// </summary>
    public void InitStep(List<HexCell> allCells)
    {
        _totalSelected = 0;
        foreach (var color in _selectedCount.Keys.ToList())
        {
            _selectedCount[color] = allCells.Count(c => !c.containedBubble.isDirty && c.colorIndex == color);
            _totalSelected += _selectedCount[color];
        }
    }

    public int GetRandomColor()
    {
        // With nothing counted, picks uniformly and seeds that index's counter to 1.
        if (Mathf.Approximately(_totalSelected, 0))
        {
            // Range with ints excludes the upper bound, hence the + 1 to include _maxColorIndex.
            int i = UnityEngine.Random.Range(_minColorIndex, _maxColorIndex + 1);
            
            _totalSelected = 1;
            _selectedCount[i] = 1;
            return i;
        }
        
        // Counts {0: 3, 1: 1} give a total of 4 and shares 0.75, 0.25 and 0 against 0.571, 0.286
        // and 0.143, so only indices 1 and 2 remain.
        List<int> candidate = _baseLine
            .Where(p => p.Key >= _minColorIndex && p.Key <= _maxColorIndex)
            .Where(p => _selectedCount[p.Key] / _totalSelected <= _baseLine[p.Key])
            .Select(p => p.Key)
            .ToList();
        
        int color;
        // An empty candidate list falls back to a uniform pick over the range.
        if (candidate.Count == 0)
        {
            Debug.Log("fallback");
            color = UnityEngine.Random.Range(_minColorIndex, _maxColorIndex + 1);
        }
        else
        {
            color = candidate[UnityEngine.Random.Range(0, candidate.Count)];
        }
        
        _selectedCount[color]++;
        _totalSelected++;
        return color;
    }

    /// <summary>
    /// Copies every counter, including indices outside the spawn range.
    /// </summary>
    public State GetState()
    {
        State state = new State();
        state.MinColorIndex = _minColorIndex;
        state.MaxColorIndex = _maxColorIndex;
        state.Counters = new List<State.TupleIntToInt>();
        foreach (var i in _selectedCount)
        {
            state.Counters.Add(new State.TupleIntToInt() {Key = i.Key, Value = i.Value});
        }

        return state;
    }

    /// <summary>
    /// Counters and baseline come back from the state; _maxAvailableColor is left unchanged.
    /// </summary>
    public void RestoreState(State state)
    {
        _minColorIndex = state.MinColorIndex;
        _maxColorIndex = state.MaxColorIndex;
        
        _selectedCount.Clear();
        _totalSelected = 0;
        UpdateBaseline();
        
        foreach (var i in state.Counters)
        {
            _selectedCount[i.Key] = i.Value;
            _totalSelected += i.Value;
        }
    }
}
