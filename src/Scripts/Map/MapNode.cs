/*
 * Represents one stage location on the world map, with links along bezier paths to up to four
 * neighbouring nodes. Setup fills in the node's label, icon, grade badge and new-stage marker from
 * the stage table and the saved cleared-stage lists. UnlockPath reveals the paths to unlocked
 * neighbours. The saved cleared-stage ID and grade lists are read in parallel by index.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System;

[Serializable]
public class MapNode : MonoBehaviour
{
	public StageID StageID;
	public StageID[] EvolvedIDList;
	public bool IsLocked;
	public bool IsCleared;

	public UISprite NewIndicator;

	public UILabel LocationName;
	public UISprite NameBG;

	public SpriteRenderer GradeSprite;
	public SpriteRenderer GradeSpriteBG;

	public SpriteRenderer NodeIcon;
	[HideInInspector]
	public SpriteRenderer NodePlateIcon;

	public SWS.BezierPathManager NorthPath;
	public MapNode NorthDestination;
	public bool NorthPathReversed;

	public SWS.BezierPathManager EastPath;
	public MapNode EastDestination;
	public bool EastPathReversed;

	public SWS.BezierPathManager SouthPath;
	public MapNode SouthDestination;
	public bool SouthPathReversed;

	public SWS.BezierPathManager WestPath;
	public MapNode WestDestination;
	public bool WestPathReversed;

	void Awake()
	{
		// The plate is the SpriteRenderer on this node's own GameObject.
		NodePlateIcon = GetComponent<SpriteRenderer>();
	}

	public void Setup()
	{
		StageData tempStage = StageDataManager.Data[StageID];
		Debug.Log("Stage checking... " + tempStage.ID);
		LocationName.text = tempStage.LocationName;

		// Uses the raw location name as a localization key. An empty translation keeps the raw
		// text prefixed with "<m>"; any other translation replaces the raw text.
		I2.Loc.LocalizedString loc = LocationName.text;
		Debug.Log("loc = " + (string)loc);

		if ((string)loc == string.Empty)
		{
		    LocationName.text = "<m>" + LocationName.text;
		}
		else
		{
		    LocationName.text = loc;
		}

		// The name background stays 520 units wider than the label text.
		NameBG.width = LocationName.width + 520;
		// The icon index is the MapNodeIcon value parsed from the second underscore-separated part
		// of StageName, so a name of the form A_B uses B. A name without '_' or with an unknown B
		// throws.
		NodeIcon.sprite = WorldMapManager.Instance.NodeIconSpriteList[(int)Enum.Parse(typeof(MapNodeIcon), tempStage.StageName.Split(new char[] { '_' })[1])];
		if (IsCleared)
		{
			NewIndicator.cachedGameObject.SetActive(false);
			if (!tempStage.IsTown)
			{
				GradeSpriteBG.transform.localScale = new Vector3(1.3f, 1.3f, 1f);
				// Grades sit in a list parallel to ClearedStageID. When there are fewer grades
				// than IDs, one D is appended, filling the slot of the first cleared ID that had
				// no grade.
				if (GeneralDataManager.Instance.ClearedStageID.Count > GeneralDataManager.Instance.ClearedStageGrade.Count)
				{
					Debug.LogWarning("Failsafe: A stage was missing a grade, forcing a D grade.");
					Debug.LogWarning("Cleard : " + GeneralDataManager.Instance.ClearedStageID.Count);
					Debug.LogWarning("Graded : " + GeneralDataManager.Instance.ClearedStageGrade.Count);

					for (int i = 0; i < GeneralDataManager.Instance.ClearedStageID.Count; i++)
					{
						Debug.LogWarning("Cleared : " + GeneralDataManager.Instance.ClearedStageID[i].ToString());
					}
					for (int i = 0; i < GeneralDataManager.Instance.ClearedStageGrade.Count; i++)
					{
						Debug.LogWarning("Grade : " + GeneralDataManager.Instance.ClearedStageGrade[i].ToString());
					}
					GeneralDataManager.Instance.ClearedStageGrade.Add(StageGrade.D);
				}
				// Reads this stage's grade from the position its ID holds in the cleared list.
				StageGrade tempGrade = GeneralDataManager.Instance.ClearedStageGrade[
				GeneralDataManager.Instance.ClearedStageID.IndexOf(StageID)];
				Debug.Log("grade check: " + tempGrade);
				// A NONE grade hides both badge sprites.
				if (tempGrade != StageGrade.NONE)
				{
					GradeSpriteBG.gameObject.SetActive(true);
					GradeSprite.gameObject.SetActive(true);
					GradeSpriteBG.sprite = WorldMapManager.Instance.RankSpriteBG[(int)tempGrade];
					GradeSprite.sprite = WorldMapManager.Instance.RankSprite[(int)tempGrade];
				}
				else
				{
					GradeSpriteBG.gameObject.SetActive(false);
					GradeSprite.gameObject.SetActive(false);
				}

			}
		}
		else
		{
			// An uncleared stage shows the bobbing New marker and no grade.
			NewIndicator.cachedGameObject.SetActive(true);
			GradeSpriteBG.gameObject.SetActive(false);
			GradeSprite.gameObject.SetActive(false);
		    StartCoroutine("NewAnimation");
		}
		// Runs after the cleared branch, so a town always shows background sprite 5 and no grade,
		// cleared or not.
		if (tempStage.IsTown)
		{
			GradeSprite.gameObject.SetActive(false);
			GradeSpriteBG.transform.localScale = new Vector3(1.4f, 1.4f, 1f);
			GradeSpriteBG.gameObject.SetActive(true);
			GradeSpriteBG.sprite = WorldMapManager.Instance.RankSpriteBG[5]; //Town  
		}
	}

	public void UnlockPath()
	{
		// Paths are only revealed here, never hidden; a missing or locked destination leaves its
		// path as it was.
		if (NorthDestination != null && !NorthDestination.IsLocked)
		{
			NorthPath.gameObject.SetActive(true);
		}
		if (EastDestination != null && !EastDestination.IsLocked)
		{
			EastPath.gameObject.SetActive(true);
		}
		if (SouthDestination != null && !SouthDestination.IsLocked)
		{
			SouthPath.gameObject.SetActive(true);
		}
		if (WestDestination != null && !WestDestination.IsLocked)
		{
			WestPath.gameObject.SetActive(true);
		}
	}

	public void ShowInfo(bool active)
	{
		LocationName.cachedGameObject.SetActive(active);
	}

	public IEnumerator NewAnimation()
	{
		while (true)
		{
			// Bobs the marker between y 545 and 575, one second each way.
			if (NewIndicator.cachedTransform.localPosition.y > 545f)
			{
				NewIndicator.cachedTransform.DOLocalMoveY(545f, 1f).SetEase(Ease.OutQuad);
			}
			else
			{
				NewIndicator.cachedTransform.DOLocalMoveY(575f, 1f).SetEase(Ease.OutQuad);
			}
			yield return new WaitForSeconds(1);
		}
	}
}
