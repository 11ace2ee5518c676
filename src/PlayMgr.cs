/*
 * Defines the lifecycle and death callback that each stage play mode implements.
 */
using UnityEngine;

public abstract class PlayMgr {
	public abstract void Init(int stageNo);
	public abstract void Uninit();
	public abstract void Update();
	public abstract void HandleCharacterDeath(Character deadChar);
}
