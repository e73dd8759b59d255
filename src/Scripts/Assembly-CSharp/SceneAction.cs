/*
 * Turns one XML element of a scene script into a SceneAction record. ParseXMLNode lower-cases the
 * element name and hands the element to a private parser for that action. The parser sets
 * ActionType, sizes Parameters for that action and walks the element's attributes, copying each
 * recognised attribute's raw string value into a fixed slot. No value is converted or validated
 * here. Slots whose attribute is absent stay null unless the parser presets a default, and a label
 * attribute, where a parser accepts it, goes to ActionLabel rather than into Parameters. Unknown
 * element names yield null, which the caller skips.
 */
using UnityEngine;
using System;
using System.Xml;

[System.Serializable]
public class SceneAction
{
	/// <summary>
	/// Records which parser filled this action, and so how the slots of Parameters line up.
	/// </summary>
	public SceneActionType ActionType;
	/// <summary>
	/// Positional arguments, each either null or a raw attribute string. The length and the meaning
	/// of each slot depend on ActionType; for example, AddActor uses five slots, and ExemplarKill
	/// leaves the array null.
	/// </summary>
	public object[] Parameters;
	/// <summary>
	/// Stays empty unless the element carries a label attribute that its parser accepts.
	/// </summary>
	public string ActionLabel = string.Empty;

    #region Methods
    public void ExecuteAction()
    {
    }
    #endregion

    #region Parsing Methods
    /// <summary>
    /// Entry point for one child of the scene element. Matching ignores case, so both Say and say
    /// reach ParseSay. Any other node name falls to the default branch, is logged and returns null;
    /// this includes the #comment or #text names the XML DOM gives to non-element children. Those
    /// nodes are therefore never handed to a parser, whose attribute loop needs a non-null
    /// Attributes collection.
    /// </summary>
    public static SceneAction ParseXMLNode(XmlNode actionNode)
	{
		SceneAction SA = null;

		switch (actionNode.Name.ToLower())
		{
		case "add":
			SA = ParseAdd(actionNode);
			break;
		case "focus":
			SA = ParseFocus(actionNode);
			break;
		case "say":
			SA = ParseSay(actionNode);
			break;
		case "remove":
			SA = ParseRemove(actionNode);
			break;
		case "fork":
			SA = ParseFork(actionNode);
			break;
		case "end":
			SA = ParseEnd(actionNode);
			break;
		case "delay":
			SA = ParseDelay(actionNode);
			break;
		case "changebg":
			SA = ParseChangeBG(actionNode);
			break;
        case "buff":
            SA = ParseBuff(actionNode);
            break;
        case "changebgm":
			SA = ParseChangeBGM(actionNode);
			break;
		case "bgmfadeout":
			SA = ParseBGMFadeOut(actionNode);
			break;
		case "bgmfadein":
			SA = ParseBGMFadeIn(actionNode);
			break;
		case "playsfx":
			SA = ParsePlaySFX(actionNode);
			break;
		case "playvoice":
			SA = ParsePlayVoice(actionNode);
			break;
        case "unlockdecree":
			SA = ParseUnlockDecree(actionNode);
			break;
		case "setanimation":
			SA = ParseSetAnimation(actionNode);
			break;
		case "morale":
			SA = ParseMorale(actionNode);
			break;
		case "emote":
			SA = ParseEmote(actionNode);
			break;
		case "item":
			SA = ParseSetItem(actionNode);
			break;
		case "enable":
			SA = ParseEnableActor(actionNode);
			break;
		case "disable":
			SA = ParseDisableActor(actionNode);
			break;
		case "kill":
			SA = ParseCinematicKill(actionNode);
			break;
		case "playstagebgm":
			SA = ParsePlayStageBGM(actionNode);
			break;
		case "vfx":
			SA = ParsePlayVFX(actionNode);
			break;
		case "revive":
			SA = ParseRevive(actionNode);
			break;
		case "killexemplar":
			SA = ParseExemplarKill(actionNode);
			break;
		case "characterunlock":
			SA = ParseCharacterUnlock(actionNode);
			break;
		// An unrecognised name gives null rather than an exception, so the caller's loop goes on
		// with the rest of the scene.
		default:
			Debug.Log(string.Format("{0} is not an available action!", actionNode.Name));
			SA = null;
			break;
		}

		return SA;
	}

	/// <summary>
	/// Slots are 0 tag, 1 spritename, 2 side, 3 face and 4 xposition, all kept as strings.
	/// Attribute names are lower-cased before matching, so Tag="a" and tag="b" on one element both
	/// land in slot 0, and the one later in attribute order wins.
	/// </summary>
	static SceneAction ParseAdd(XmlNode addNode)
	{
		SceneAction res = new SceneAction(); 
		res.ActionType = SceneActionType.AddActor;
		res.Parameters = new object[5];

		// An element with no attributes has an empty collection here, so the action comes back
		// with every slot null.
		foreach (XmlAttribute attribute in addNode.Attributes)
		{
			switch(attribute.Name.ToLower())
			{
			case "tag":
				res.Parameters[0] = attribute.Value;
				break;
			case "spritename":
				res.Parameters[1] = attribute.Value;
				break;
			case "side":
				res.Parameters[2] = attribute.Value;
				break;
			case "face":
				res.Parameters[3] = attribute.Value;
				break;
			case "xposition":
				res.Parameters[4] = attribute.Value;
				break;
			case "label":
				res.ActionLabel = attribute.Value;
				break;
			default:
				// An unknown attribute is only logged; the action is still returned.
				Debug.Log("Invalid Attribute : " + attribute.Name);	
				break;
			}
		}

		return res;
	}

	/// <summary>
	/// The single slot 0 holds the tag attribute; a missing tag leaves it null.
	/// </summary>
	static SceneAction ParseRemove(XmlNode removeNode)
	{
		SceneAction res = new SceneAction (); 
		res.ActionType = SceneActionType.RemoveActor;
		res.Parameters = new object[1];

		foreach (XmlAttribute attribute in removeNode.Attributes)
		{
			switch(attribute.Name.ToLower())
			{
			case "tag":
				res.Parameters[0] = attribute.Value;
				break; 
			case "label":
				res.ActionLabel = attribute.Value;
				break;
			default:
				Debug.Log("Invalid Attribute");
				break;
			}
		}

		return res;
	}

	/// <summary>
	/// Same shape as ParseRemove: slot 0 is the tag attribute, and label goes to ActionLabel.
	/// </summary>
	static SceneAction ParseFocus(XmlNode focusNode)
	{
		SceneAction res = new SceneAction ();
		res.ActionType = SceneActionType.FocusActor;
		res.Parameters = new object[1];

		foreach (XmlAttribute attribute in focusNode.Attributes)
		{
			switch(attribute.Name.ToLower())
			{
			case "tag":
				res.Parameters[0] = attribute.Value;
				break;
			case "label":
				res.ActionLabel = attribute.Value;
				break;
			default:
				Debug.Log("Invalid Attribute");
				break;
			}
		}

		return res;
	}

	/// <summary>
	/// Six slots: 0 speakername, 1 dialogue, 2 speed, 3 isautoadvance, 4 speakertag and 5 voice.
	/// Speed and isautoadvance stay strings here, so any number or boolean parsing happens wherever
	/// the action is consumed.
	/// </summary>
	static SceneAction ParseSay(XmlNode sayNode)
	{
		SceneAction res = new SceneAction (); 
		res.ActionType = SceneActionType.Say;
		res.Parameters = new object[6];

		foreach (XmlAttribute attribute in sayNode.Attributes)
		{
			switch(attribute.Name.ToLower())
			{
			case "speakername":
				res.Parameters[0] = attribute.Value;
				break;
			case "dialogue":
				res.Parameters[1] = attribute.Value;
				break; 
			case "speed":
				res.Parameters[2] = attribute.Value;
				break;
			case "isautoadvance":
				res.Parameters[3] = attribute.Value;
				break;
			case "speakertag":
				res.Parameters[4] = attribute.Value;
				break;
			case "voice":
				res.Parameters[5] = attribute.Value;
				break;
			case "label":
				res.ActionLabel = attribute.Value;
				break;
			default:
				Debug.Log("Invalid Attribute : " + attribute.Name.ToLower());
				break;
			}
		}

		return res;
	}

	/// <summary>
	/// Four slots: 0 tag, 1 dialogue, 2 speed and 3 isautoadvance. Unlike ParseSay, the tag takes
	/// slot 0, and there is no speaker name or voice slot.
	/// </summary>
	static SceneAction ParseFork(XmlNode forkNode)
	{
		SceneAction res = new SceneAction ();
		res.ActionType = SceneActionType.Fork;
		res.Parameters = new object[4];

		foreach (XmlAttribute attribute in forkNode.Attributes)
		{
			switch(attribute.Name.ToLower())
			{
			case "tag":
				res.Parameters[0] = attribute.Value;
				break;
			case "dialogue":
				res.Parameters[1] = attribute.Value;
				break;
			case "speed":
				res.Parameters[2] = attribute.Value;
				break;
			case "isautoadvance":
				res.Parameters[3] = attribute.Value;
				break;
			case "label":
				res.ActionLabel = attribute.Value;
				break;
			default:
				Debug.Log("Invalid Attribute");
				break;
			}
		}

		return res;
	}

	/// <summary>
	/// Slot 0 holds the command attribute and slot 1 the value attribute; either is null if
	/// omitted.
	/// </summary>
	static SceneAction ParseEnd(XmlNode endNode)
	{
		SceneAction res = new SceneAction ();
		res.ActionType = SceneActionType.End;
		res.Parameters = new object[2];

		foreach (XmlAttribute attribute in endNode.Attributes)
		{
			switch (attribute.Name.ToLower()) 
			{
			case "command":
				res.Parameters [0] = attribute.Value;
				break;
			case "value":
				res.Parameters [1] = attribute.Value;
				break;
			case "label":
				res.ActionLabel = attribute.Value;
				break;
			default:
				Debug.Log ("Invalid Attribute");
				break;
			}
		}

		return res;
	}

	/// <summary>
	/// Slot 0 is the time attribute as text, or null if absent; no default is preset.
	/// </summary>
	static SceneAction ParseDelay(XmlNode delayNode)
	{
		SceneAction res = new SceneAction ();
		res.ActionType = SceneActionType.Delay;
		res.Parameters = new object[1];

		foreach (XmlAttribute attribute in delayNode.Attributes)
		{
			switch (attribute.Name.ToLower()) 
			{
			case "time":
				res.Parameters [0] = attribute.Value;
				break;
			case "label":
				res.ActionLabel = attribute.Value;
				break;
			default:
				Debug.Log ("Invalid Attribute");
				break;
			}
		}

		return res;
	}

	/// <summary>
	/// Slot 0 is the tag attribute and slot 1 the time attribute.
	/// </summary>
	static SceneAction ParseChangeBG(XmlNode BGNode)
	{
		SceneAction res = new SceneAction ();
		res.ActionType = SceneActionType.ChangeBG;
		res.Parameters = new object[2];
		// The default time is set before the attribute loop, so an explicit time attribute
		// overrides it. An element with only tag="x" yields Parameters {"x", "0.45"}.
		res.Parameters [1] = "0.45";

		foreach (XmlAttribute attribute in BGNode.Attributes)
		{
			switch (attribute.Name.ToLower()) 
			{
			case "tag":
				res.Parameters [0] = attribute.Value;
				break;
			case "time":
				res.Parameters [1] = attribute.Value;
				break;
			case "label":
				res.ActionLabel = attribute.Value;
				break;
			default:
				Debug.Log ("Invalid Attribute");
				break;
			}
		}

		return res;
	}

	/// <summary>
	/// Slots are 0 type, 1 battle, 2 itembonus and 3 cardtype. The default branch is empty, so
	/// unknown attributes are dropped without a log entry.
	/// </summary>
	static SceneAction ParseBuff(XmlNode BuffNode)
	{
		SceneAction res = new SceneAction ();
		res.ActionType = SceneActionType.Buff;
		res.Parameters = new object[4];

		foreach (XmlAttribute attribute in BuffNode.Attributes)
		{
			switch (attribute.Name.ToLower())
			{
			case "type":
				res.Parameters[0] = attribute.Value;
				break;
			case "battle":
				res.Parameters[1] = attribute.Value;
				break;
			case "itembonus":
				res.Parameters[2] = attribute.Value;
				break;
			case "cardtype":
				res.Parameters[3] = attribute.Value;
				break;
			case "label":
				res.ActionLabel = attribute.Value;
				break;
			default:
				break;
			}
		}

		return res;
	}

	/// <summary>
	/// Slot 0 holds the tag attribute; label goes to ActionLabel.
	/// </summary>
	static SceneAction ParseChangeBGM(XmlNode BGNode)
	{
		SceneAction res = new SceneAction ();
		res.ActionType = SceneActionType.ChangeBGM;
		res.Parameters = new object[1];

		foreach (XmlAttribute attribute in BGNode.Attributes)
		{
			switch (attribute.Name.ToLower()) 
			{
			case "tag":
				res.Parameters [0] = attribute.Value;
				break;
			case "label":
				res.ActionLabel = attribute.Value;
				break;
			default:
				Debug.Log ("Invalid Attribute");
				break;
			}
		}

		return res;
	}

	/// <summary>
	/// Uses only slot 0, the time, with a preset default. Each attribute name and the final time
	/// are also written to the log.
	/// </summary>
	static SceneAction ParsePlayStageBGM(XmlNode PlayStageBGMNode)
	{
		SceneAction res = new SceneAction ();
		res.ActionType = SceneActionType.PlayStageBGM;
		res.Parameters = new object[1];
		// This default is kept when no time attribute is present, so an element with no attributes
		// yields Parameters {"0.1"}.
		res.Parameters [0] = "0.1";

		foreach (XmlAttribute attribute in PlayStageBGMNode.Attributes)
		{
			Debug.Log ("Found attrib! " + attribute.Name.ToLower() );
			switch (attribute.Name.ToLower()) 
			{
			case "time":
				res.Parameters [0] = attribute.Value;
				break;
			case "label":
				res.ActionLabel = attribute.Value;
				break;
			default:
				Debug.Log ("Invalid time");
				break;
			}
		}

		Debug.Log ("time :" + res.Parameters [0]);

		return res;
	}

	/// <summary>
	/// Slot 0 is time and slot 1 volume. There is no label case here, so a label attribute falls to
	/// the default branch and ActionLabel stays empty.
	/// </summary>
	static SceneAction ParseBGMFadeOut(XmlNode BGMFadeOutNode)
	{
		SceneAction res = new SceneAction ();
		res.ActionType = SceneActionType.BGMFadeOut;
		res.Parameters = new object[2];
		// Volume defaults to "2" and is replaced only by an explicit volume attribute. Time has no
		// default and stays null if omitted.
		res.Parameters [1] = "2";

		foreach (XmlAttribute attribute in BGMFadeOutNode.Attributes)
		{
			switch (attribute.Name.ToLower()) 
			{
			case "time":
				res.Parameters [0] = attribute.Value;
				break;
			case "volume":
				res.Parameters [1] = attribute.Value;
				break;
			default:
				Debug.Log ("Invalid attribute in BGMFadeOut");
				break;
			}
		}

		return res;
	}

	/// <summary>
	/// A single slot holds the time attribute; only time is matched, so a label attribute is logged
	/// and dropped.
	/// </summary>
	static SceneAction ParseBGMFadeIn(XmlNode BGMFadeInNode)
	{
		SceneAction res = new SceneAction ();
		res.ActionType = SceneActionType.BGMFadeIn;
		res.Parameters = new object[1];

		foreach (XmlAttribute attribute in BGMFadeInNode.Attributes)
		{
			switch (attribute.Name.ToLower()) 
			{
			case "time":
				res.Parameters [0] = attribute.Value;
				break;
			default:
				Debug.Log ("Invalid attribute in BGMFadeOut");
				break;
			}
		}
		
		return res;
	}

	/// <summary>
	/// Slot 0 is the tag attribute; unlike ParsePlayVoice, a label here is stored in ActionLabel.
	/// </summary>
	static SceneAction ParsePlaySFX(XmlNode BGNode)
	{
		SceneAction res = new SceneAction ();
		res.ActionType = SceneActionType.PlaySFX;
		res.Parameters = new object[1];
		
		foreach (XmlAttribute attribute in BGNode.Attributes)
		{
			switch (attribute.Name.ToLower()) 
			{
			case "tag":
				res.Parameters [0] = attribute.Value;
				break;
			case "label":
				res.ActionLabel = attribute.Value;
				break;
			default:
				Debug.Log ("Invalid Attribute");
				break;
			}
		}
		
		return res;
	}

	/// <summary>
	/// Slot 0 is the tag attribute, and only tag is matched; everything else, label included, is
	/// logged and dropped.
	/// </summary>
	static SceneAction ParsePlayVoice(XmlNode BGNode)
	{
		SceneAction res = new SceneAction ();
		res.ActionType = SceneActionType.PlayVoice;
		res.Parameters = new object[1];
		
		foreach (XmlAttribute attribute in BGNode.Attributes)
		{
			switch (attribute.Name.ToLower()) 
			{
			case "tag":
				res.Parameters [0] = attribute.Value;
				break;
			default:
				Debug.Log ("Invalid Attribute");
				break;
			}
		}
		
		return res;
	}

    /// <summary>
    /// Slot 0 takes the type attribute. The switch has no default branch, so any other attribute is
    /// skipped without a log entry.
    /// </summary>
    static SceneAction ParseUnlockDecree(XmlNode DecreeNode)
	{
		SceneAction res = new SceneAction ();
        res.ActionType = SceneActionType.UnlockDecree;
		res.Parameters = new object[1];

        foreach (XmlAttribute attribute in DecreeNode.Attributes)
		{
			switch (attribute.Name.ToLower()) 
			{
			case "type":
				res.Parameters [0] = attribute.Value;
				break;
			}
		}

		return res;
	}

	/// <summary>
	/// Slots are 0 charactertype, 1 animationname and 2 loop, all raw strings.
	/// </summary>
	static SceneAction ParseSetAnimation(XmlNode AnimationNode)
	{
		SceneAction res = new SceneAction ();
		res.ActionType = SceneActionType.SetAnimation;
		res.Parameters = new object[3];

        foreach (XmlAttribute attribute in AnimationNode.Attributes)
		{
			switch (attribute.Name.ToLower()) 
			{
			case "charactertype":
				res.Parameters [0] = attribute.Value;
				break;
			case "animationname":
				res.Parameters [1] = attribute.Value;
				break;
			case "loop":
				res.Parameters [2] = attribute.Value;
				break;
			default:
				Debug.Log ("Invalid Attribute");
				break;
			}
		}

		return res;
	}

	/// <summary>
	/// Slot 0 holds the amount attribute as text; neither its sign nor its range is checked here.
	/// </summary>
	static SceneAction ParseMorale(XmlNode DecreeNode)
	{
		SceneAction res = new SceneAction ();
		res.ActionType = SceneActionType.UpdateMorale;
		res.Parameters = new object[1];
		
		foreach (XmlAttribute attribute in DecreeNode.Attributes)
		{
			switch (attribute.Name.ToLower()) 
			{
			case "amount":
				res.Parameters [0] = attribute.Value;
				break;
			default:
				Debug.Log ("Parse morale has an invalid attribute");
				break;
			}
		}
		
		return res;
	}

	/// <summary>
	/// Slot 0 is the tag attribute and slot 1 the spine attribute.
	/// </summary>
	static SceneAction ParseEmote(XmlNode EmoteNode)
	{
		SceneAction res = new SceneAction ();
		res.ActionType = SceneActionType.Emote;
		res.Parameters = new object[2];
		
		foreach (XmlAttribute attribute in EmoteNode.Attributes)
		{
			switch (attribute.Name.ToLower()) 
			{
			case "tag":
				res.Parameters [0] = attribute.Value;
				break;
			case "spine":
				res.Parameters [1] = attribute.Value;
				break;
			default:
				Debug.Log ("Parse emote has an invalid attribute");
				break;
			}
		}
		
		return res;
	}

	/// <summary>
	/// Built from an item element; slot 0 holds its tag attribute.
	/// </summary>
	static SceneAction ParseSetItem(XmlNode BGNode)
	{
		SceneAction res = new SceneAction ();
		res.ActionType = SceneActionType.SetItem;
		res.Parameters = new object[1];
		
		foreach (XmlAttribute attribute in BGNode.Attributes)
		{
			switch (attribute.Name.ToLower()) 
			{
			case "tag":
				res.Parameters [0] = attribute.Value;
				break;
			default:
				Debug.Log ("Invalid Attribute");
				break;
			}
		}
		
		return res;
	}

    /// <summary>
    /// Enable, disable, kill and revive elements share this shape: one slot holding the
    /// charactertype attribute, with any other attribute logged.
    /// </summary>
    static SceneAction ParseEnableActor(XmlNode EnableActorNode)
    {
        SceneAction res = new SceneAction();
        res.ActionType = SceneActionType.EnableActor;
        res.Parameters = new object[1];

        foreach (XmlAttribute attribute in EnableActorNode.Attributes)
        {
            switch (attribute.Name.ToLower())
            {
                case "charactertype":
                    res.Parameters[0] = attribute.Value;
                    break;
                default:
                    Debug.Log("Invalid actor");
                    break;
            }
        }

        return res;
    }

    /// <summary>
    /// Same layout as ParseEnableActor; only ActionType differs.
    /// </summary>
    static SceneAction ParseDisableActor(XmlNode DisableActorNode)
    {
        SceneAction res = new SceneAction();
        res.ActionType = SceneActionType.DisableActor;
        res.Parameters = new object[1];

        foreach (XmlAttribute attribute in DisableActorNode.Attributes)
        {
            switch (attribute.Name.ToLower())
            {
                case "charactertype":
                    res.Parameters[0] = attribute.Value;
                    break;
                default:
                    Debug.Log("Invalid actor");
                    break;
            }
        }

        return res;
    }

    /// <summary>
    /// Same layout as ParseEnableActor, reached from the kill element and tagged CinematicKill.
    /// </summary>
    static SceneAction ParseCinematicKill(XmlNode CinematicKillNode)
    {
        SceneAction res = new SceneAction();
        res.ActionType = SceneActionType.CinematicKill;
        res.Parameters = new object[1];

        foreach (XmlAttribute attribute in CinematicKillNode.Attributes)
        {
            switch (attribute.Name.ToLower())
            {
                case "charactertype":
                    res.Parameters[0] = attribute.Value;
                    break;
                default:
                    Debug.Log("Invalid actor");
                    break;
            }
        }

        return res;
    }

	/// <summary>
	/// Slot 0 is the charactertype attribute and slot 1 the vfx attribute.
	/// </summary>
	static SceneAction ParsePlayVFX(XmlNode VFXNode)
	{
		SceneAction res = new SceneAction ();
		res.ActionType = SceneActionType.PlayVFX;
		res.Parameters = new object[2];
		
		foreach (XmlAttribute attribute in VFXNode.Attributes)
		{
			switch (attribute.Name.ToLower()) 
			{
			case "charactertype":
				res.Parameters [0] = attribute.Value;
				break;
			case "vfx":
				res.Parameters [1] = attribute.Value;
				break;
			default:
				Debug.Log ("Invalid actor");
				break;
			}
		}
		
		return res;
	}

	/// <summary>
	/// Same one-slot charactertype layout as ParseEnableActor.
	/// </summary>
	static SceneAction ParseRevive(XmlNode ReviveNode)
	{
		SceneAction res = new SceneAction();
		res.ActionType = SceneActionType.Revive;
		res.Parameters = new object[1];

		foreach (XmlAttribute attribute in ReviveNode.Attributes)
		{
			switch(attribute.Name.ToLower())
			{
			case "charactertype":
				res.Parameters[0] = attribute.Value;
				break;
			default:
				Debug.Log("Invalid actor");
				break;
			}
		}

		return res;
	}

	/// <summary>
	/// Reads no attributes and never allocates Parameters, so Parameters stays null for this action
	/// type.
	/// </summary>
	static SceneAction ParseExemplarKill(XmlNode PlayExemplarKillNode)
	{
		SceneAction res = new SceneAction();
		res.ActionType = SceneActionType.ExemplarKill;
		return res;
	}

	/// <summary>
	/// Slot 0 holds the character attribute, which is named character here rather than
	/// charactertype as in the actor parsers.
	/// </summary>
	static SceneAction ParseCharacterUnlock(XmlNode CharacterUnlockNode)
	{
		SceneAction res = new SceneAction();
		res.ActionType = SceneActionType.CharacterUnlock;
		res.Parameters = new object[1];
		
		foreach (XmlAttribute attribute in CharacterUnlockNode.Attributes)
		{
			switch(attribute.Name.ToLower()) 
			{
			case "character":
				res.Parameters[0] = attribute.Value;
				break;
			default:
				Debug.Log("Invalid actor");
				break;
			}
		}
		
		return res;
	}

	#endregion
}
