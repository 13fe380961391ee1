/*
 * Drives the monster browser. Start restores the last index saved in PlayerPrefs. ShowMonster
 * steps that index left or right within 0 to Main's LastOpenedMonster and toggles the arrow
 * objects at either end. It then fills in the image, the localized name and description, and the
 * stats from Main's monster list.
 */
using UnityEngine;

public class MonstersWindow : MonoBehaviour {
	
	public GameObject MonsterImage;
	public GameObject NameText;
	public GameObject InfoText;
	public int SelectedMonster = 0;
	
	public GameObject ValueRight;
	public GameObject ValueLeft;
	
	public GameObject MonHp;
	public GameObject MonDmg;
	public GameObject MonSpd;
	
	
	
	private GameObject _main;
	// Use this for initialization
	void Start () {
		_main = GameObject.Find("Main");
		
		// When no key is saved, the browser starts at the first monster.
		if(!PlayerPrefs.HasKey("LastSelectedMonster")){
			SelectedMonster = 0;
		}else{
			SelectedMonster = PlayerPrefs.GetInt("LastSelectedMonster");
		}
		
		// Any string other than Left or Right only refreshes the display, so "1" shows the
		// restored monster without moving.
		ShowMonster("1");
	}
	
	public void ShowMonster(string direction){
		
		if(direction == "Left"){
			
			if(SelectedMonster > 0){
				SelectedMonster--;
			}
			
		}else if(direction == "Right"){
			
			// Right stops at LastOpenedMonster and Left stops at 0, so monsters beyond the last
			// opened one are never reached by stepping.
			if(SelectedMonster < _main.GetComponent<Main>().LastOpenedMonster){
				SelectedMonster++;
			}
			
		}
		
		// ValueLeft is hidden at index 0 and ValueRight at the last opened index; with
		// LastOpenedMonster at 0, both are hidden.
		if(SelectedMonster == 0){
			ValueLeft.SetActiveRecursively(false);
		}else{
			ValueLeft.SetActiveRecursively(true);
		}
		if(SelectedMonster == _main.GetComponent<Main>().LastOpenedMonster){
			ValueRight.SetActiveRecursively(false);
		}else{
			ValueRight.SetActiveRecursively(true);
		}
		
		MonsterImage.GetComponent<MeshFilter>().mesh.uv = _main.GetComponent<Main>().Monsters[SelectedMonster].AtlasUv;
		
		
		// Language values other than Eng and Rus leave the name and description texts unchanged,
		// though the image and stats still update.
		if(Main.Language == "Eng"){
			NameText.GetComponent<TextMesh>().text = _main.GetComponent<Main>().Monsters[SelectedMonster].NameEng;
			InfoText.GetComponent<TextMesh>().text = _main.GetComponent<Main>().Monsters[SelectedMonster].DescriptionEng;
		}else if(Main.Language == "Rus"){
			NameText.GetComponent<TextMesh>().text = _main.GetComponent<Main>().Monsters[SelectedMonster].NameRus;
			InfoText.GetComponent<TextMesh>().text = _main.GetComponent<Main>().Monsters[SelectedMonster].DescriptionRus;
		}
		
		MonHp.GetComponent<TextMesh>().text = _main.GetComponent<Main>().Monsters[SelectedMonster].Hp.ToString();
		MonDmg.GetComponent<TextMesh>().text = _main.GetComponent<Main>().Monsters[SelectedMonster].Damage.ToString();
		MonSpd.GetComponent<TextMesh>().text = _main.GetComponent<Main>().Monsters[SelectedMonster].Speed.ToString();
		
		
		
	}
}
