/*
 * Holds the inspector-set prefabs, colour list, animation clips, sounds and autosave interval that
 * HexMatch reads for spawning, scoring, animation timing and audio.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Settings.asset", menuName = "Settings")]
public class Settings : ScriptableObject
{
    [Header("Prefabs")]
    public GameObject BubblePrefab;
    public GameObject HexCellPrefab;
    
    [Header("Colors")]
    public List<Color> Colors;

    [Header("Animations")]
    public AnimationClip MergeAnim;
    public AnimationClip DestroyAnim;
    
    [Header("Sounds")]
    public float PitchStep;
    public AudioClip MergeSound;
    public AudioClip MergeCompleteSound;
    public AudioClip AscensionSound;
    public AudioClip GameOverSound;
    public AudioClip ButtonSound;

    [Header("Save")]
    public int SavePerMove;
}
