/*
 * Builds a gem from a list of upgrade sets and gives it a display name and a fresh identifier.
 * Callers add effects with AddEffect, which also tallies each effect's alignment in static
 * counters. They then call SetName, which reads the effects to find an optional contained spell
 * and reads the counters to choose the gem-type word. The counters are static, so every Gem shares
 * them and any Gem construction resets them; SetName therefore reflects alignment calls made since
 * the latest construction. GetGemInformation formats the identifier, name and effect descriptions
 * as text.
 */
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

/// <summary>
/// The instance fields below are the serialized state; the three static counters belong to the
/// class, not to any serialized instance.
/// </summary>
[System.Serializable]
public class Gem
{
	/// <summary>
	/// Set to a new GUID string at the end of every SetName call, so renaming a gem also changes
	/// its identifier; it stays null until SetName has run.
	/// </summary>
	public string GemID;
	/// <summary>
	/// Built by SetName from a quality word, an optional spell word and a gem-type word, each in
	/// the current localization language when a translation branch matches and in English
	/// otherwise.
	/// </summary>
	public string Name;
	/// <summary>
	/// Filled through AddEffect. The number of sets picks the quality word, and the first effect
	/// found with a spell upgrade sets ContainedSpell.
	/// </summary>
	public List<UpgradeSet> Effects;
	/// <summary>
	/// True from construction; nothing in this class clears it.
	/// </summary>
	public bool IsNew;
	/// <summary>
	/// Holds the enum's default value until SetName runs. After that it holds the spell from the
	/// first spell upgrade found, or SkillID.None when there is none.
	/// </summary>
	public SkillID ContainedSpell;
	/// <summary>
	/// Counts Offensive effects added since the most recent Gem construction; being static, every
	/// Gem instance reads and writes this same value.
	/// </summary>
	private static int m_offensiveCounter;
	/// <summary>
	/// Counts Defensive effects under the same shared, reset-on-construction rule as the Offensive
	/// counter.
	/// </summary>
	private static int m_defensiveCounter;
	/// <summary>
	/// Counts Technique effects under the same shared, reset-on-construction rule as the Offensive
	/// counter.
	/// </summary>
	private static int m_techniqueCounter;

	/// <summary>
	/// Starts with an empty effect list and zeroes the shared alignment counters, which also wipes
	/// counts another Gem has built up. Add effects to one gem and name it before constructing the
	/// next.
	/// </summary>
	public Gem(){
		Effects = new List<UpgradeSet>();

		m_offensiveCounter = 0;
		m_defensiveCounter = 0;
		m_techniqueCounter = 0;

		IsNew = true;
	}

	/// <summary>
	/// Appends the set and counts its alignment. The alignment is not stored with the effect, so
	/// only the static counters remember it. Alignment values other than Offensive, Defensive and
	/// Technique add the set without changing any counter.
	/// </summary>
	public void AddEffect(UpgradeSet set, AlignmentType type){
		Effects.Add (set);

		if (type == AlignmentType.Offensive)
			m_offensiveCounter++;
		else if (type == AlignmentType.Defensive)
			m_defensiveCounter++;
		else if (type == AlignmentType.Technique)
			m_techniqueCounter++;
	}

	/// <summary>
	/// Derives Name, ContainedSpell and GemID from the current Effects and counters. It does not
	/// rerun when effects are added later, so call it after the last AddEffect. Example: two sets,
	/// one holding a Wildfire spell upgrade, with Offensive and Technique counts, yields "Sacred
	/// Wildfire Topaz" in English.
	/// </summary>
	public void SetName(){
		// Cleared so every branch below builds the name from scratch. If a spell gem has neither
		// two nor three sets, no quality word is written and the name starts at the spell word.
		Name = string.Empty;

		// Set once the first spell upgrade is handled and checked at the top of both loops, so the
		// scan stops after one spell and any later spell upgrades are ignored.
		bool found = false;

		for (int i = 0; i < Effects.Count; i++) {
			if (found)
				break;

			// Each upgrade set can hold several effects; every one is examined until a spell
			// upgrade turns up.
			for (int j = 0; j < Effects [i].SetEffects.Count; j++) {
				if (found)
					break;

				// A spell upgrade makes this a spell gem, whose quality word depends on how many
				// sets the gem holds: three gives Celestial, two gives Sacred.
				if (Effects [i].SetEffects [j].UpgradeEffectType == UpgradesType.SpellUpgrade) {
					// We have found our Spell Gem
					if (Effects.Count == 3) {
						// Celestial
						Name = "Celestial ";
						// A translation applies only when its language is both current and
						// reported as available by the manager; otherwise the English text set
						// just above stays. The translated quality words carry no trailing space,
						// unlike the English ones.
						if (LocalizationManager.CurrentLanguage == "Japanese" && LocalizationManager.HasLanguage ("Japanese")) {
							Name = "神聖なる";
						} else if (LocalizationManager.CurrentLanguage == "Russian" && LocalizationManager.HasLanguage ("Russian")) {
							Name = "Небесный";
						}else if (LocalizationManager.CurrentLanguage == "Chinese" && LocalizationManager.HasLanguage ("Chinese")) {
							Name = "天空";
						}else if (LocalizationManager.CurrentLanguage == "TraditionalChinese" && LocalizationManager.HasLanguage ("TraditionalChinese")) {
							Name = "天空";
						}
					} else if (Effects.Count == 2) {
						// Sacred
						Name = "Sacred ";	
						if (LocalizationManager.CurrentLanguage == "Japanese" && LocalizationManager.HasLanguage ("Japanese")) {
							Name = "偉大なる";
						} else if (LocalizationManager.CurrentLanguage == "Russian" && LocalizationManager.HasLanguage ("Russian")) {
							Name = "Священный";
						}else if (LocalizationManager.CurrentLanguage == "Chinese" && LocalizationManager.HasLanguage ("Chinese")) {
							Name = "神圣";
						}else if (LocalizationManager.CurrentLanguage == "TraditionalChinese" && LocalizationManager.HasLanguage ("TraditionalChinese")) {
							Name = "神聖";
						}
					}

					// The first parameter of the spell upgrade holds the spell as a number and is
					// cast to SkillID; this step needs the parameter list to have at least one
					// entry.
					ContainedSpell = (SkillID)Effects [i].SetEffects [j].UpgradeParameter [0];

					// Appends one spell word per listed spell, using the same language checks as
					// the quality word. A SkillID not listed here adds nothing, leaving only the
					// quality word and the gem-type word.
					switch (ContainedSpell) {
					case SkillID.Wildfire:
						if (LocalizationManager.CurrentLanguage == "Japanese" && LocalizationManager.HasLanguage ("Japanese")) {
							Name += "業火の";
						} else if (LocalizationManager.CurrentLanguage == "Russian" && LocalizationManager.HasLanguage ("Russian")) {
							Name += "Пламенеющий";
						}else if (LocalizationManager.CurrentLanguage == "Chinese" && LocalizationManager.HasLanguage ("Chinese")) {
							Name += "野火";
						}else if (LocalizationManager.CurrentLanguage == "TraditionalChinese" && LocalizationManager.HasLanguage ("TraditionalChinese")) {
							Name += "野火";
						} else {
							Name += "Wildfire";
						}
						break;
					case SkillID.DevonsWager:
						if (LocalizationManager.CurrentLanguage == "Japanese" && LocalizationManager.HasLanguage ("Japanese")) {
							Name += "呪殺の";
						} else if (LocalizationManager.CurrentLanguage == "Russian" && LocalizationManager.HasLanguage ("Russian")) {
							Name += "Проклятый";
						}else if (LocalizationManager.CurrentLanguage == "Chinese" && LocalizationManager.HasLanguage ("Chinese")) {
							Name += "诅咒";
						}else if (LocalizationManager.CurrentLanguage == "TraditionalChinese" && LocalizationManager.HasLanguage ("TraditionalChinese")) {
							Name += "詛咒";
						} else {
							Name += "Cursed";
						}
						break;
					case SkillID.ElysiasBlessing:
						if (LocalizationManager.CurrentLanguage == "Japanese" && LocalizationManager.HasLanguage ("Japanese")) {
							Name += "癒しの";
						} else if (LocalizationManager.CurrentLanguage == "Russian" && LocalizationManager.HasLanguage ("Russian")) {
							Name += "Благословенный";
						}else if (LocalizationManager.CurrentLanguage == "Chinese" && LocalizationManager.HasLanguage ("Chinese")) {
							Name += "祝福";
						}else if (LocalizationManager.CurrentLanguage == "TraditionalChinese" && LocalizationManager.HasLanguage ("TraditionalChinese")) {
							Name += "祝福";
						} else {
							Name += "Blessed";
						}
						break;
					case SkillID.SpectralGash:
						if (LocalizationManager.CurrentLanguage == "Japanese" && LocalizationManager.HasLanguage ("Japanese")) {
							Name += "法刃の";
						} else if (LocalizationManager.CurrentLanguage == "Russian" && LocalizationManager.HasLanguage ("Russian")) {
							Name += "Призрачный";
						}else if (LocalizationManager.CurrentLanguage == "Chinese" && LocalizationManager.HasLanguage ("Chinese")) {
							Name += "幽灵";
						}else if (LocalizationManager.CurrentLanguage == "TraditionalChinese" && LocalizationManager.HasLanguage ("TraditionalChinese")) {
							Name += "幽靈";
						} else {
							Name += "Spectral";
						}
						break;
					case SkillID.CassandrasCoil:
						if (LocalizationManager.CurrentLanguage == "Japanese" && LocalizationManager.HasLanguage ("Japanese")) {
							Name += "螺旋の";
						} else if (LocalizationManager.CurrentLanguage == "Russian" && LocalizationManager.HasLanguage ("Russian")) {
							Name += "Жреческий";
						}else if (LocalizationManager.CurrentLanguage == "Chinese" && LocalizationManager.HasLanguage ("Chinese")) {
							Name += "祭司";
						}else if (LocalizationManager.CurrentLanguage == "TraditionalChinese" && LocalizationManager.HasLanguage ("TraditionalChinese")) {
							Name += "祭司";
						} else {
							Name += "Priestess";
						}
						break;
					case SkillID.CassandrasLunacy:
						if (LocalizationManager.CurrentLanguage == "Japanese" && LocalizationManager.HasLanguage ("Japanese")) {
							Name += "女神の";
						} else if (LocalizationManager.CurrentLanguage == "Russian" && LocalizationManager.HasLanguage ("Russian")) {
							Name += "Лунный";
						}else if (LocalizationManager.CurrentLanguage == "Chinese" && LocalizationManager.HasLanguage ("Chinese")) {
							Name += "月光";
						}else if (LocalizationManager.CurrentLanguage == "TraditionalChinese" && LocalizationManager.HasLanguage ("TraditionalChinese")) {
							Name += "月光";
						} else {
							Name += "Lunar";
						}
						break;
					case SkillID.SwiftAccelerando:
						if (LocalizationManager.CurrentLanguage == "Japanese" && LocalizationManager.HasLanguage ("Japanese")) {
							Name += "瞬刻の";
						} else if (LocalizationManager.CurrentLanguage == "Russian" && LocalizationManager.HasLanguage ("Russian")) {
							Name += "Мерцающий";
						}else if (LocalizationManager.CurrentLanguage == "Chinese" && LocalizationManager.HasLanguage ("Chinese")) {
							Name += "闪光";
						}else if (LocalizationManager.CurrentLanguage == "TraditionalChinese" && LocalizationManager.HasLanguage ("TraditionalChinese")) {
							Name += "閃光";
						} else {
							Name += "Swift";
						}
						break;
					case SkillID.TarquiniusCourage:
						if (LocalizationManager.CurrentLanguage == "Japanese" && LocalizationManager.HasLanguage ("Japanese")) {
							Name += "活力の";
						} else if (LocalizationManager.CurrentLanguage == "Russian" && LocalizationManager.HasLanguage ("Russian")) {
							Name += "Геройский";
						}else if (LocalizationManager.CurrentLanguage == "Chinese" && LocalizationManager.HasLanguage ("Chinese")) {
							Name += "英勇";
						}else if (LocalizationManager.CurrentLanguage == "TraditionalChinese" && LocalizationManager.HasLanguage ("TraditionalChinese")) {
							Name += "英勇";
						} else {
							Name += "Valiant";
						}
						break;
					case SkillID.LucidVision:
						if (LocalizationManager.CurrentLanguage == "Japanese" && LocalizationManager.HasLanguage ("Japanese")) {
							Name += "技巧の";
						} else if (LocalizationManager.CurrentLanguage == "Russian" && LocalizationManager.HasLanguage ("Russian")) {
							Name += "Прозрачный";
						}else if (LocalizationManager.CurrentLanguage == "Chinese" && LocalizationManager.HasLanguage ("Chinese")) {
							Name += "透明";
						}else if (LocalizationManager.CurrentLanguage == "TraditionalChinese" && LocalizationManager.HasLanguage ("TraditionalChinese")) {
							Name += "透明";
						} else {
							Name += "Lucent";
						}
						break;
					case SkillID.LatentLightning:
						if (LocalizationManager.CurrentLanguage == "Japanese" && LocalizationManager.HasLanguage ("Japanese")) {
							Name += "雷鳴の";
						} else if (LocalizationManager.CurrentLanguage == "Russian" && LocalizationManager.HasLanguage ("Russian")) {
							Name += "Электрический";
						}else if (LocalizationManager.CurrentLanguage == "Chinese" && LocalizationManager.HasLanguage ("Chinese")) {
							Name += "电流";
						}else if (LocalizationManager.CurrentLanguage == "TraditionalChinese" && LocalizationManager.HasLanguage ("TraditionalChinese")) {
							Name += "電流";
						} else {
							Name += "Voltaic";
						}
						break;
					case SkillID.WhiteStacatto:
						if (LocalizationManager.CurrentLanguage == "Japanese" && LocalizationManager.HasLanguage ("Japanese")) {
							Name += "断絶の";
						} else if (LocalizationManager.CurrentLanguage == "Russian" && LocalizationManager.HasLanguage ("Russian")) {
							Name += "Иллюзорный";
						}else if (LocalizationManager.CurrentLanguage == "Chinese" && LocalizationManager.HasLanguage ("Chinese")) {
							Name += "幻影";
						}else if (LocalizationManager.CurrentLanguage == "TraditionalChinese" && LocalizationManager.HasLanguage ("TraditionalChinese")) {
							Name += "幻影";
						} else {
							Name += "Mirage";
						}
						break;
					case SkillID.BywwdisBlessing:
						if (LocalizationManager.CurrentLanguage == "Japanese" && LocalizationManager.HasLanguage ("Japanese")) {
							Name += "治癒の";
						} else if (LocalizationManager.CurrentLanguage == "Russian" && LocalizationManager.HasLanguage ("Russian")) {
							Name += "Божественный";
						}else if (LocalizationManager.CurrentLanguage == "Chinese" && LocalizationManager.HasLanguage ("Chinese")) {
							Name += "帝王";
						}else if (LocalizationManager.CurrentLanguage == "TraditionalChinese" && LocalizationManager.HasLanguage ("TraditionalChinese")) {
							Name += "帝王";
						} else {
							Name += "Divine";
						}
						break;
					case SkillID.DafyddsSpear:
						if (LocalizationManager.CurrentLanguage == "Japanese" && LocalizationManager.HasLanguage ("Japanese")) {
							Name += "穿孔の";
						} else if (LocalizationManager.CurrentLanguage == "Russian" && LocalizationManager.HasLanguage ("Russian")) {
							Name += "Землистый";
						}else if (LocalizationManager.CurrentLanguage == "Chinese" && LocalizationManager.HasLanguage ("Chinese")) {
							Name += "大地";
						}else if (LocalizationManager.CurrentLanguage == "TraditionalChinese" && LocalizationManager.HasLanguage ("TraditionalChinese")) {
							Name += "大地";
						} else {
							Name += "Earthen";
						}
						break;
					case SkillID.PsycheDevourer:
						if (LocalizationManager.CurrentLanguage == "Japanese" && LocalizationManager.HasLanguage ("Japanese")) {
							Name += "死神の";
						} else if (LocalizationManager.CurrentLanguage == "Russian" && LocalizationManager.HasLanguage ("Russian")) {
							Name += "Неземной";
						}else if (LocalizationManager.CurrentLanguage == "Chinese" && LocalizationManager.HasLanguage ("Chinese")) {
							Name += "通灵";
						}else if (LocalizationManager.CurrentLanguage == "TraditionalChinese" && LocalizationManager.HasLanguage ("TraditionalChinese")) {
							Name += "通靈";
						} else {
							Name += "Psychic";
						}
						break;
					case SkillID.BywrnishBlade:
						if (LocalizationManager.CurrentLanguage == "Japanese" && LocalizationManager.HasLanguage ("Japanese")) {
							Name += "剣戟の";
						} else if (LocalizationManager.CurrentLanguage == "Russian" && LocalizationManager.HasLanguage ("Russian")) {
							Name += "Огранённый";
						}else if (LocalizationManager.CurrentLanguage == "Chinese" && LocalizationManager.HasLanguage ("Chinese")) {
							Name += "锋锐";
						}else if (LocalizationManager.CurrentLanguage == "TraditionalChinese" && LocalizationManager.HasLanguage ("TraditionalChinese")) {
							Name += "鋒銳";
						} else {
							Name += "Edged";
						}
						break;
					case SkillID.FractureFortissimo:
						if (LocalizationManager.CurrentLanguage == "Japanese" && LocalizationManager.HasLanguage ("Japanese")) {
							Name += "蹂躙の";
						} else if (LocalizationManager.CurrentLanguage == "Russian" && LocalizationManager.HasLanguage ("Russian")) {
							Name += "Расколотый";
						}else if (LocalizationManager.CurrentLanguage == "Chinese" && LocalizationManager.HasLanguage ("Chinese")) {
							Name += "破碎";
						}else if (LocalizationManager.CurrentLanguage == "TraditionalChinese" && LocalizationManager.HasLanguage ("TraditionalChinese")) {
							Name += "破碎";
						} else {
							Name += "Shattered";
						}
						break;
					}

					// Setting the flag after the switch makes the inner loop break on its next
					// pass and the outer loop after that, so exactly one spell is named.
					found = true;
				}
			}
		}

		// No effect held a spell upgrade, so the gem is pure and its quality word depends only on
		// the number of sets.
		if (!found) {
			// Written explicitly so a spell left from an earlier SetName call does not survive
			// when the effects no longer hold one.
			ContainedSpell = SkillID.None;

			// We assume we have Pure Gem
			if (Effects.Count == 1) {
				//Cracked
				Name = "Cracked";
				// One set gives Cracked. As with the spell-gem words, a translation replaces the
				// English word only when that language is current and available.
				if (LocalizationManager.CurrentLanguage == "Japanese" && LocalizationManager.HasLanguage ("Japanese")) {
					Name = "傷物の";
				} else if (LocalizationManager.CurrentLanguage == "Russian" && LocalizationManager.HasLanguage ("Russian")) {
					Name = "Треснувший";
				}else if (LocalizationManager.CurrentLanguage == "Chinese" && LocalizationManager.HasLanguage ("Chinese")) {
					Name = "裂纹";
				}else if (LocalizationManager.CurrentLanguage == "TraditionalChinese" && LocalizationManager.HasLanguage ("TraditionalChinese")) {
					Name = "裂紋";
				}
			} else if (Effects.Count == 2) {
				//Brilliant
				Name = "Brilliant";
				// Two sets give Brilliant.
				if (LocalizationManager.CurrentLanguage == "Japanese" && LocalizationManager.HasLanguage ("Japanese")) {
					Name = "煌きの";
				} else if (LocalizationManager.CurrentLanguage == "Russian" && LocalizationManager.HasLanguage ("Russian")) {
					Name = "Блестящий";
				}else if (LocalizationManager.CurrentLanguage == "Chinese" && LocalizationManager.HasLanguage ("Chinese")) {
					Name = "光辉";
				}else if (LocalizationManager.CurrentLanguage == "TraditionalChinese" && LocalizationManager.HasLanguage ("TraditionalChinese")) {
					Name = "光輝";
				}
			} else {
				//Arcane
				Name = "Arcane";
				// Every other count lands here, including zero sets and three or more, so an empty
				// gem is named Arcane.
				if (LocalizationManager.CurrentLanguage == "Japanese" && LocalizationManager.HasLanguage ("Japanese")) {
					Name = "古代の";
				} else if (LocalizationManager.CurrentLanguage == "Russian" && LocalizationManager.HasLanguage ("Russian")) {
					Name = "Загадочный";
				}else if (LocalizationManager.CurrentLanguage == "Chinese" && LocalizationManager.HasLanguage ("Chinese")) {
					Name = "奥术";
				}else if (LocalizationManager.CurrentLanguage == "TraditionalChinese" && LocalizationManager.HasLanguage ("TraditionalChinese")) {
					Name = "奧術";
				}
			}
		}

		// The gem-type word depends on which alignments have a non-zero count, not on how large
		// the counts are. All three give Diamond, Offensive with Defensive gives Amethyst, and
		// Offensive with Technique gives Topaz. Offensive alone gives Ruby, Defensive with
		// Technique gives Aquamarine, and Defensive alone gives Sapphire. Anything else, including
		// Technique alone or no counts at all, gives Emerald.
		if (m_offensiveCounter > 0) {
			if (m_defensiveCounter > 0) {
				if (m_techniqueCounter > 0) {
					// Diamond
					if (LocalizationManager.CurrentLanguage == "Japanese" && LocalizationManager.HasLanguage ("Japanese")) {
						// Each gem-type word begins with a space to separate it from the word
						// already in Name; for example, Cracked followed by Ruby gives "Cracked
						// Ruby".
						Name += " ダイヤモンド";
					} else if (LocalizationManager.CurrentLanguage == "Russian" && LocalizationManager.HasLanguage ("Russian")) {
						Name += " алмаз";
					}else if (LocalizationManager.CurrentLanguage == "Chinese" && LocalizationManager.HasLanguage ("Chinese")) {
						Name += " 钻石";
					}else if (LocalizationManager.CurrentLanguage == "TraditionalChinese" && LocalizationManager.HasLanguage ("TraditionalChinese")) {
						Name += " 鑽石";
					} else {
						Name += " Diamond";
					}
				} else {
					// Amethyst
					if (LocalizationManager.CurrentLanguage == "Japanese" && LocalizationManager.HasLanguage ("Japanese")) {
						Name += " アメジスト";
					} else if (LocalizationManager.CurrentLanguage == "Russian" && LocalizationManager.HasLanguage ("Russian")) {
						Name += " аметист";
					}else if (LocalizationManager.CurrentLanguage == "Chinese" && LocalizationManager.HasLanguage ("Chinese")) {
						Name += " 紫水晶";
					}else if (LocalizationManager.CurrentLanguage == "TraditionalChinese" && LocalizationManager.HasLanguage ("TraditionalChinese")) {
						Name += " 紫水晶";
					} else {
						Name += " Amethyst";
					}
				}
			} else if (m_techniqueCounter > 0) {
				// Topaz
				if (LocalizationManager.CurrentLanguage == "Japanese" && LocalizationManager.HasLanguage ("Japanese")) {
					Name += " トパーズ";
				} else if (LocalizationManager.CurrentLanguage == "Russian" && LocalizationManager.HasLanguage ("Russian")) {
					Name += " топаз";
				}else if (LocalizationManager.CurrentLanguage == "Chinese" && LocalizationManager.HasLanguage ("Chinese")) {
					Name += " 黄晶";
				}else if (LocalizationManager.CurrentLanguage == "TraditionalChinese" && LocalizationManager.HasLanguage ("TraditionalChinese")) {
					Name += " 黄晶";
				} else {
					Name += " Topaz";
				}
			} else {
				// Ruby
				if (LocalizationManager.CurrentLanguage == "Japanese" && LocalizationManager.HasLanguage ("Japanese")) {
					Name += " ルビー";
				} else if (LocalizationManager.CurrentLanguage == "Russian" && LocalizationManager.HasLanguage ("Russian")) {
					Name += " рубин";
				}else if (LocalizationManager.CurrentLanguage == "Chinese" && LocalizationManager.HasLanguage ("Chinese")) {
					Name += " 红宝石";
				}else if (LocalizationManager.CurrentLanguage == "TraditionalChinese" && LocalizationManager.HasLanguage ("TraditionalChinese")) {
					Name += " 紅寶石";
				} else {
					Name += " Ruby";
				}
			}
		} else if (m_defensiveCounter > 0) {
			// Reached only when the Offensive count is zero, so these branches cover the Defensive
			// combinations.
			if (m_techniqueCounter > 0) {
				// Aquamarine
				if (LocalizationManager.CurrentLanguage == "Japanese" && LocalizationManager.HasLanguage ("Japanese")) {
					Name += " アクアマリン";
				} else if (LocalizationManager.CurrentLanguage == "Russian" && LocalizationManager.HasLanguage ("Russian")) {
					Name += " аквамарин";
				}else if (LocalizationManager.CurrentLanguage == "Chinese" && LocalizationManager.HasLanguage ("Chinese")) {
					Name += " 海蓝宝石";
				}else if (LocalizationManager.CurrentLanguage == "TraditionalChinese" && LocalizationManager.HasLanguage ("TraditionalChinese")) {
					Name += " 海藍寶石";
				} else {
					Name += " Aquamarine";
				}
			} else {
				// Sapphire
				if (LocalizationManager.CurrentLanguage == "Japanese" && LocalizationManager.HasLanguage ("Japanese")) {
					Name += " サファイア";
				} else if (LocalizationManager.CurrentLanguage == "Russian" && LocalizationManager.HasLanguage ("Russian")) {
					Name += " сапфир";
				}else if (LocalizationManager.CurrentLanguage == "Chinese" && LocalizationManager.HasLanguage ("Chinese")) {
					Name += " 蓝宝石";
				}else if (LocalizationManager.CurrentLanguage == "TraditionalChinese" && LocalizationManager.HasLanguage ("Chinese")) {
					Name += " 藍寶石";
				} else {
					Name += " Sapphire";
				}
			}
		} else {
			// Emerald
			if (LocalizationManager.CurrentLanguage == "Japanese" && LocalizationManager.HasLanguage ("Japanese")) {
				// Emerald is the result both for a Technique-only gem and for a gem whose counters
				// are all zero, such as when another Gem was constructed between AddEffect and
				// SetName.
				Name += " エメラルド";
			} else if (LocalizationManager.CurrentLanguage == "Russian" && LocalizationManager.HasLanguage ("Russian")) {
				Name += " изумруд";
			}else if (LocalizationManager.CurrentLanguage == "Chinese" && LocalizationManager.HasLanguage ("Chinese")) {
				Name += " 绿宝石";
			}else if (LocalizationManager.CurrentLanguage == "TraditionalChinese" && LocalizationManager.HasLanguage ("Chinese")) {
				Name += " 綠寶石";
			} else {
				Name += " Emerald";
			}
		}

		// Generated last and on every call, so calling SetName twice gives the same gem two
		// different identifiers, and anything keyed by the old GemID no longer matches.
		GemID = System.Guid.NewGuid ().ToString ();
	}

	/// <summary>
	/// Returns a text block of the identifier, the name, then one line per effect prefixed with a
	/// dash. Before SetName, GemID is null, and C# string concatenation treats null as empty, so
	/// the first line is blank.
	/// </summary>
	public string GetGemInformation(){
		string gemInformation = string.Empty;

		gemInformation += GemID + "\n" + Name + "\n";

		for (int i = 0; i < Effects.Count; i++) {
			// Every line ends with a newline, so the result ends in one; a gem with two sets
			// yields four lines.
			gemInformation += "-" + Effects [i].UpgradeDescription + "\n";
		}

		return gemInformation;
	}
}
