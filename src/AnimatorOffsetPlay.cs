/*
 * Plays the object's Animation once offsetTime seconds have passed, then stops counting.
 */
using UnityEngine;

public class AnimatorOffsetPlay : MonoBehaviour {
	public float offsetTime = 2f;
	
	public void Start() {
		// Остановим анимацию, дабы она не играла сразу же.
		if (animation && animation.playAutomatically) {
			animation.Stop();
		}
	}
	
	public void Update() {
		if ((offsetTime -= Time.deltaTime) <= 0) { // Отнимает время и проверяет
			enabled = false; // Останавливает сам скрипт
			if (animation) { // Проверяет есть у нас анимация, если есть, то играет ее.
				animation.Play();
			}
		}
	}
}
