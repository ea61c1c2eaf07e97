/*
 * On press, stores this button's level index as the level the game scene loads.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LevelButton : MonoBehaviour, IPointerDownHandler {

	public int levelIndex;

	public void OnPointerDown(PointerEventData eventData){

		Menu.selectedLevel = levelIndex;

	}

}
