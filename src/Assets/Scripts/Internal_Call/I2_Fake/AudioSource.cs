/*
 * Declares localization interfaces, a request struct and enums with no logic of their own;
 * implementers supply parameter values and bundle loading, and TranslationRequest groups a term
 * and text with source and target language codes.
 */
namespace I2.Loc
{
	public interface ILocalizationParamsManager
	{
		string GetParameterValue (string Param);
	}
	public interface IResourceManager_Bundles
	{
		T LoadFromBundle<T> (string path) where T : UnityEngine.Object;
	}
	public enum TranslationFlag : byte
	{
		AutoTranslated_Normal = 1, 
		/// <summary>
		/// Implicitly 2. AutoTranslated_All is 255, the byte maximum with every bit set.
		/// </summary>
		AutoTranslated_Touch,
		AutoTranslated_All = 255
	}
	public struct TranslationRequest
	{
		public string Term;
		public string Text;
		public string LanguageCode;
		public string[] TargetLanguagesCode;
		public string[] Results;
	}
	public enum eLanguageDataFlags
	{
		DISABLED = 1
		
	}
	
	public enum eSpreadsheetUpdateMode
	{
		None, 
		Replace, 
		Merge, 
		AddNewTerms}
	
	public enum eTermType
	{
		Text, 
		Font, 
		Texture, 
		AudioClip, 
		GameObject, 
		Sprite, 
		Material, 
		UIAtlas, 
		UIFont, 
		Object
	}
}
namespace I2.Loc.SimpleJSON
{
	public enum JSONBinaryTag
	{
		/// <summary>
		/// Tags start at 1, so FloatValue is 7 and zero matches no member.
		/// </summary>
		Array = 1, 
		Class, 
		Value, 
		IntValue, 
		DoubleValue, 
		BoolValue, 
		FloatValue
	}
}
