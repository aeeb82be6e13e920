/*
 * Level script that adds nothing to LevelBehavior and keeps its empty OnLevelStarted.
 */
using UnityEngine;

public class LevelNFH2TutorialBehavior : LevelBehavior
{
}
