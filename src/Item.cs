/*
 * Collectible worth itemWorth points that the player picks up on contact. A pickup plays a pooled
 * effect that flies toward the exit gate, shows endFX, adds the score, hides the visuals and
 * disables the collider. During an editor final test it also reports a balance record. SetItemWake
 * switches whether the item can be collected and how it looks, and ResetInfo restores the visuals
 * after a pickup.
 */
using UnityEngine;
using Utility;

public class Item : ConfigurableObject {
	
	public int itemWorth = 1;

	public bool isWake = true;

	void Start() {
		if (endFX != null) {
			ObjectPoolManager.Instance.Acquire(Effect_Level_Common.eff_Key.ToString(), null, endFX.transform);
		}
	}
	void Update () {

	}

	void OnCollisionEnter2D(Collision2D coll) {
		if (!isWake) {
			return;
		}
		if (LevelLifeTime.Instance == null) {
			return;
		}
		if (coll.transform.tag == "Player") {
			Eaten();
		}
	}

	public void SetItemWake(bool iswake) {
		isWake = iswake;
		UpdateItemStatu();
		if (iswake) {
			// A player already standing on the item when it wakes starts no new collision, so the
			// overlap is tested directly instead.
			CheckOverlapPlayer();
		}
	}

	public GameObject go;

	public GameObject endFX;

	public GameObject emptyCheck;

	void CheckOverlapPlayer() {

		if (GetComponent<CircleCollider2D>().OverlapPoint(LevelLifeTime.Instance.levelCtrl.characterControl.transform.position)) {
			Eaten();
		}
	}

	void Eaten() {
		//播放特效
		ObjectPoolManager.Instance.Acquire(Effect_Level_Common.eff_Key_Loop.ToString(), EffectLoadComplete, null);

		//播放声音
		SingletonMonoBehaviour<AudioManager>.Instance.PlayAudion(AudionClipName.Coin.ToString());
		//播放结束特效
		if (endFX != null) {
			endFX.SetActive(true);
		}
		//加分
		LevelLifeTime.Instance.levelCtrl.PlayerScore(itemWorth);
		//目标失活
		if (go != null) {
			go.SetActive(false);
		}

		if (emptyCheck != null) {
			emptyCheck.SetActive(false);
		}
		//碰撞关闭
		GetComponent<Collider2D>().enabled = false;
		// Listeners receive the item's GameObject. The collider was switched off just before this,
		// so the same contact cannot score twice.
		EventManager.Instance.DispatchEvent(EventID.CoinEaten, this.gameObject);

		// The record is built with eat set to true, which MakeLevelTip treats as a break between
		// runs of moves.
		if (LevelLifeTime.Instance.levelCtrl is EditorLevelCtrl && ((EditorLevelCtrl)LevelLifeTime.Instance.levelCtrl).finalTest) {
			EventManager.Instance.DispatchEvent(EventID.EditorBalance, ((EditorLevelCtrl)LevelLifeTime.Instance.levelCtrl).levelTip.GetRecord("吃豆豆", null, true));
		}
	}

	void EffectLoadComplete(IPoolObject obj) {
		MoveFx fx = (MoveFx)obj;
		fx.myTran.position = Trans.position;
		fx.PlayMoveToTargetPos(LevelLifeTime.Instance.levelCtrl.outGate.effect1.transform.position);
	}

	void UpdateItemStatu() {
		var sr = go.GetComponent<SpriteRenderer>();
		// Waking restores full alpha, then disables the renderer and reactivates go.
		if (isWake) {
			var c = sr.color;
			c.a = 1;
			sr.color = c;
			sr.enabled = false;
			go.SetActive(true);
		} else {
			// While asleep, the item is left as it is if any awake light block lies closer than
			// the current block's Range. Only otherwise is go hidden and the sprite shown at 0.4
			// alpha. The casts require the current block and every listed block to be BlockLight.
			float range = ((BlockLight)LevelLifeTime.Instance.levelCtrl.CurrentBlock).Range;
			foreach (BlockBase block in LevelLifeTime.Instance.levelCtrl.BlockList) {
				BlockLight lightBlock = (BlockLight)block;
				if (lightBlock.isWake) {
					if (Vector3.Distance(lightBlock.transform.position, this.transform.position) < range) {
						return;
					}
				}
			}
			go.SetActive(false);
			sr.enabled = true;
			var c = sr.color;
			c.a = 0.4f;
			sr.color = c;
		}
	}

	/// <summary>
	/// Restores the collected visuals and the collider; isWake is left unchanged.
	/// </summary>
	public void ResetInfo() {
		if (endFX != null) {
			endFX.SetActive(false);
		}
		go.SetActive(true);
		if (emptyCheck != null) {
			emptyCheck.SetActive(true);
		}
		GetComponent<Collider2D>().enabled = true;
	}
}
