/*
 * Runs the visual side of dialogue scenes. It spawns Spine portraits under a tag, dims and
 * highlights them as the speaker changes, slides a camera object toward the focused speaker, and
 * swaps or fades the background texture and an item sprite. Every static method reaches a lazily
 * resolved singleton and the tag-to-actor dictionary it holds. AddActors must register a tag
 * before FocusActor, Emote or RemoveActor can act on it. CurrentActor carries the focused speaker
 * from one FocusActor call to the next. Camera moves and colour changes are DOTween tweens, so
 * each call returns at once and the visuals settle afterwards.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using System.Collections.Generic;
using System;
using System.Linq;

public class DialoguePortraitManager : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// On first access this searches the scene with FindObjectOfType and otherwise instantiates the
    /// prefab from Resources. Either way, it gives the resolved instance a fresh empty actor
    /// dictionary. The setter only swaps the reference and leaves the assigned instance's
    /// dictionary as it is.
    /// </summary>
    public static DialoguePortraitManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                DialoguePortraitManager obj = FindObjectOfType<DialoguePortraitManager>();

                if (obj == null)
                {
                    obj = Instantiate(Resources.Load<DialoguePortraitManager>("Prefabs/DialoguePortraitManager"));
                }

                m_instance = obj;
                m_instance.m_actors = new Dictionary<string, SceneActor>();
            }

            return m_instance;
        }

        set
        {
            m_instance = value;
        }
    }

    /// <summary>
    /// Creates the dictionary on demand, which covers an instance handed in through the Instance
    /// setter without one. Assigning replaces the whole map; the Spine objects in the old map are
    /// not destroyed here.
    /// </summary>
    public static Dictionary<string, SceneActor> Actors
    {
        get
        {
            if (Instance.m_actors == null)
            {
                Instance.m_actors = new Dictionary<string, SceneActor>();
            }

            return Instance.m_actors;
        }

        set
        {
            Instance.m_actors = value;
        }
    }

    private static DialoguePortraitManager m_instance;

    public GameObject CameraObject;
    public UITexture BGTexture;
    public UISprite ItemImage;

    /// <summary>
    /// Keyed by the tag given to AddActors, compared with the default string comparer, so "Hero"
    /// and "hero" are different actors.
    /// </summary>
    private Dictionary<string, SceneActor> m_actors;

    /// <summary>
    /// The speaker highlighted by the last FocusActor call. Null means nobody is focused, and
    /// FocusActor then pans as if coming from the left-side default.
    /// </summary>
    public static SceneActor CurrentActor;


     /// <summary>
     /// Snaps the camera back to local origin, destroys every spawned portrait and forgets the
     /// focused speaker.
     /// </summary>
     public static void Reset()
    {
            
        Instance.CameraObject.transform.localPosition = Vector3.zero;

        if (Actors != null)
        {
            // Counts down from the last index and removes as it goes, because modifying the
            // dictionary inside a foreach would throw. Each Spine object is destroyed before its
            // entry is dropped.
            for (int i = Actors.Count - 1; i >= 0; i--)
            {
                SceneActor toRemove = Actors[Actors.Keys.ElementAt(i)];

                Destroy(toRemove.SpineAnimationObject.gameObject);

                Actors.Remove(Actors.Keys.ElementAt(i));
            }
        }

        CurrentActor = null;
    }

    /// <summary>
    /// Reactivates the manager first, so a portrait added while it was hidden is shown.
    /// </summary>
    public static void AddActors(string filename, string tag , float xPosition = 0f , bool isLeft = true)
    {
        if (Instance.gameObject.activeSelf == false)
        {
            Instance.gameObject.SetActive(true);
        }

        if (Actors != null)
        {
            SceneActor actor = new SceneActor();
            actor.Tag = tag;
            // The prefab is loaded from the Cinematics resource folder by file name and parented
            // under the manager, so its localPosition below is relative to the manager.
            actor.SpineAnimationObject = Instantiate(Resources.Load<SkeletonAnimation>(string.Format("Cinematics/{0}", filename)));
            actor.SpineAnimationObject.transform.SetParent(Instance.transform);
            actor.IsLeft = isLeft;

            
            actor.SceneActorRenderer = actor.SpineAnimationObject.GetComponent<Renderer>();

            // New actors start gray, the unfocused look; FocusActor turns the speaker white.
            actor.SpineColor = Color.gray;
            // Tags containing "Anonymous" get no idle animation started here.
            if (tag.Contains("Anonymous") == false)
            {
                actor.SetAnimation("idle", true);
            }
            actor.SpineAnimationObject.transform.localPosition = new Vector3(xPosition, -330f);

                

            // Left-side actors are mirrored with an X scale of -1. A file named exactly "Grim" is
            // mirrored on either side.
            if (isLeft == true || filename.Equals("Grim"))
            {

                actor.SpineAnimationObject.transform.localScale = new Vector3(-1, 1, 1);

                            
            }
            else
            {


                actor.SpineAnimationObject.transform.localScale = new Vector3(1, 1, 1);
            }
                   

            // Dictionary.Add throws ArgumentException when the tag is already present, so a tag
            // must be removed before it is reused.
            Actors.Add(tag, actor);
        }
    }

    /// <summary>
    /// Unknown tags are ignored. When the removed actor is the focused one, CurrentActor is cleared
    /// so later focus calls do not touch the destroyed object.
    /// </summary>
    public static void RemoveActor(string tag)
    {

        Debug.Log("Actor to remove: " + tag);
        if (Actors.ContainsKey(tag) && Actors[tag] != null)
        {
                
               
            
            SceneActor toRemove = Actors[tag];

            Destroy(toRemove.SpineAnimationObject.gameObject);

            Actors.Remove(tag);

            if (CurrentActor == toRemove)
            {
                CurrentActor = null;
            }


        }
    }

    public static void FocusActor(string tag)
    {
        // "nobody" is matched case-insensitively. It dims the current speaker and pans away
        // without focusing anyone.
        if(tag.ToLower() == "nobody")
        {
            if (CurrentActor != null)
            {
                CurrentActor.SpineColor = Color.gray;
                bool isLeft = CurrentActor.IsLeft;

            

                // A speaker on the left sends the camera to X = 300. A speaker on the right, or no
                // speaker at all, sends it to -300. Each move takes 1 second with OutExpo easing.
                if (isLeft)
                {
                    Debug.Log("move camera left, target nobody");
                    Instance.CameraObject.transform.DOLocalMoveX(300f, 1).SetEase(Ease.OutExpo);
                    CameraFocusOnActor.Instance.SetDelta(180f, 0.5f);
                }
                else
                {
                    Debug.Log("move camera right, target nobody");
                    Instance.CameraObject.transform.DOLocalMoveX(-300f, 1).SetEase(Ease.OutExpo);
                    CameraFocusOnActor.Instance.SetDelta(180f, 0.5f);
                }
            }
            else
            {
                Debug.Log("move camera right, target nobody");
                Instance.CameraObject.transform.DOLocalMoveX(-300f, 1).SetEase(Ease.OutExpo);
                CameraFocusOnActor.Instance.SetDelta(180f, 0.5f);
            }
            
            CurrentActor = null;
        }
        else
        {
            bool isDifferentSide = false;

            if (CurrentActor != null)
            {
                // The previous speaker drops to sorting order 0 and the new one rises to 1, so the
                // new one draws on top. When nobody was focused before, no sorting order is
                // changed.
                CurrentActor.SceneActorRenderer.sortingOrder = 0;

                if (Actors.ContainsKey(tag))
                {
                    Actors[tag].SceneActorRenderer.sortingOrder = 1;
                    if (CurrentActor.IsLeft != Actors[tag].IsLeft)
                    {
                        isDifferentSide = true;
                    }
                }
            }
            else
            {
                isDifferentSide = true;

            }


            // An unknown tag leaves the camera, colours and CurrentActor as they were, though the
            // previous speaker's sorting order has already been lowered.
            if (Actors.ContainsKey(tag))

            {

                Vector3 actorPosition = Actors[tag].SpineAnimationObject.transform.localPosition;

                if (CurrentActor != null)
                {
                    Debug.Log("current actor : " + CurrentActor);
                    CurrentActor.SpineColor = Color.gray;
                }


                bool isLeft = Actors[tag].IsLeft;
                Actors[tag].SpineColor = Color.white;

                // The camera is offset 300 units from the actor toward the centre. A left actor at
                // x = -200 sends the camera to 100; a right actor at x = 200 sends it to -100.
                // Left and right use different SetDelta values, 100 and 260.
                if (isLeft)
                {
                    Debug.Log("move camera left, target " + tag);
                    Instance.CameraObject.transform.DOLocalMoveX(actorPosition.x + 300f, 1).SetEase(Ease.OutExpo);
                    CameraFocusOnActor.Instance.SetDelta(100f, 0.5f);
                }
                else
                {
                    Debug.Log("move camera right, target " + tag);
                    Instance.CameraObject.transform.DOLocalMoveX(actorPosition.x - 300f, 1).SetEase(Ease.OutExpo);
                    CameraFocusOnActor.Instance.SetDelta(260f, 0.5f);
                }
            }


            if (Actors.ContainsKey(tag))
            {
                
                CurrentActor = Actors[tag];
            }
            

        }
    }

    /// <summary>
    /// Moves the camera linearly from its current local position to the destination over time
    /// seconds. It steps roughly every 1/60 s and then snaps to the exact destination, which covers
    /// the last partial step. It is an iterator and only runs when started with StartCoroutine.
    /// </summary>
    IEnumerator MoveCamera(Vector3 destinationPosition , float time)
    {
        Vector3 oldPosition = Instance.CameraObject.transform.localPosition;

        float startTime = Time.time;

        while(Time.time - startTime <= time)
        {
            Instance.CameraObject.transform.localPosition = Vector3.Lerp(oldPosition, destinationPosition, (Time.time - startTime) / time);

            yield return new WaitForSeconds(1 / 60f); 
        }

        Instance.CameraObject.transform.localPosition = destinationPosition;
    }

    public static void ChangeBG(string tag, string time = "0.1")
    {
        // Parsing with en-US culture means "0.5" reads as half a second whatever the device locale
        // is. A non-numeric string throws FormatException.
        float scroll_time = float.Parse(time, System.Globalization.NumberStyles.Any, new System.Globalization.CultureInfo("en-US"));

        // Tags are matched case-insensitively. Each preset sets a starting colour, and usually a
        // texture, at once, then tweens the colour to a target over scroll_time with OutQuad
        // easing.
        if (tag.ToLower() == "off")
        {

            // "off" keeps the current texture and fades from whatever colour it has to transparent
            // black.
            DOTween.To(() => { return Instance.BGTexture.color; }, x => Instance.BGTexture.color = x, new Color32(0, 0, 0, 0), scroll_time).SetEase(Ease.OutQuad);

        }
        else if (tag.ToLower() == "flashtoblack")
        {
            // The flash presets show the blank texture at full colour. They then either fade its
            // alpha to 0 or, for the "toblack" variants, darken it to opaque black.
            Instance.BGTexture.color = new Color32(255, 255, 255, 255);
            Instance.BGTexture.mainTexture = Resources.Load<Texture>("Textures/Backgrounds/BlankBG");

            DOTween.To(() => { return Instance.BGTexture.color; }, x => Instance.BGTexture.color = x, new Color32(0, 0, 0, 255), scroll_time).SetEase(Ease.OutQuad);

        }
        else if (tag.ToLower() == "flashwhite")
        {
            Instance.BGTexture.color = new Color32(255, 255, 255, 255);
            Instance.BGTexture.mainTexture = Resources.Load<Texture>("Textures/Backgrounds/BlankBG");

            DOTween.To(() => { return Instance.BGTexture.color; }, x => Instance.BGTexture.color = x, new Color32(255, 255, 255, 0), scroll_time).SetEase(Ease.OutQuad);
        }
        else if (tag.ToLower() == "flashpink")
        {
            Instance.BGTexture.color = new Color32(255, 128, 255, 255);
            Instance.BGTexture.mainTexture = Resources.Load<Texture>("Textures/Backgrounds/BlankBG");

            DOTween.To(() => { return Instance.BGTexture.color; }, x => Instance.BGTexture.color = x, new Color32(255, 128, 255, 0), scroll_time).SetEase(Ease.OutQuad);
        }
        else if (tag.ToLower() == "flashpinktoblack")
        {
            Instance.BGTexture.color = new Color32(255, 128, 255, 255);
            Instance.BGTexture.mainTexture = Resources.Load<Texture>("Textures/Backgrounds/BlankBG");

            DOTween.To(() => { return Instance.BGTexture.color; }, x => Instance.BGTexture.color = x, new Color32(0, 0, 0, 255), scroll_time).SetEase(Ease.OutQuad);
        }
        else if (tag.ToLower() == "flashred")
        {
            Instance.BGTexture.color = new Color32(255, 0, 0, 255);
            Instance.BGTexture.mainTexture = Resources.Load<Texture>("Textures/Backgrounds/BlankBG");

            DOTween.To(() => { return Instance.BGTexture.color; }, x => Instance.BGTexture.color = x, new Color32(255, 0, 0, 0), scroll_time).SetEase(Ease.OutQuad);
        }
        else if (tag.ToLower() == "flashsquire")
        {
            Instance.BGTexture.color = new Color32(122, 208, 209, 255);
            Instance.BGTexture.mainTexture = Resources.Load<Texture>("Textures/Backgrounds/BlankBG");

            DOTween.To(() => { return Instance.BGTexture.color; }, x => Instance.BGTexture.color = x, new Color32(122, 208, 209, 0), scroll_time).SetEase(Ease.OutQuad);
        }
        else if (tag.ToLower() == "fadetored")
        {
            Instance.BGTexture.color = new Color32(255, 255, 255, 255);
            Instance.BGTexture.mainTexture = Resources.Load<Texture>("Textures/Backgrounds/BlankBG");

            DOTween.To(() => { return Instance.BGTexture.color; }, x => Instance.BGTexture.color = x, new Color32(255, 0, 0, 255), scroll_time).SetEase(Ease.OutQuad);
        }
        else if(tag.ToLower() == "none")
        {

            // "none" and "white" start from transparent black over the blank texture and fade to
            // opaque black or opaque white.
            Instance.BGTexture.color = new Color32(0, 0, 0, 0);
            Instance.BGTexture.mainTexture = Resources.Load<Texture>("Textures/Backgrounds/BlankBG");

            DOTween.To(() => { return Instance.BGTexture.color; }, x => Instance.BGTexture.color = x, new Color32(0, 0, 0, 255), scroll_time).SetEase(Ease.OutQuad);

        }
        else if (tag.ToLower() == "white")
        {
            Instance.BGTexture.color = new Color32(0, 0, 0, 0);
            Instance.BGTexture.mainTexture = Resources.Load<Texture>("Textures/Backgrounds/BlankBG");

            DOTween.To(() => { return Instance.BGTexture.color; }, x => Instance.BGTexture.color = x, new Color32(255, 255, 255, 255), scroll_time).SetEase(Ease.OutQuad);

        }
        else if (tag.ToLower() == "princessend1")
        {
            // The ending images start tinted, black or red, and tween to white, which shows the
            // texture untinted.
            Instance.BGTexture.color = new Color32(0, 0, 0, 255);
            Instance.BGTexture.mainTexture = Resources.Load<Texture>("Textures/Backgrounds/princessend1");

            DOTween.To(() => { return Instance.BGTexture.color; }, x => Instance.BGTexture.color = x, new Color32(255, 255, 255, 255), scroll_time).SetEase(Ease.OutQuad);

        }
        else if (tag.ToLower() == "princessend2")
        {
            Instance.BGTexture.color = new Color32(255, 0, 0, 255);
            Instance.BGTexture.mainTexture = Resources.Load<Texture>("Textures/Backgrounds/princessend2");


            DOTween.To(() => { return Instance.BGTexture.color; }, x => Instance.BGTexture.color = x, new Color32(255, 255, 255, 255), scroll_time).SetEase(Ease.OutQuad);

        }
        else if (tag.ToLower() == "legateend1")
        {
            Instance.BGTexture.color = new Color32(255, 0, 0, 255);
            Instance.BGTexture.mainTexture = Resources.Load<Texture>("Textures/Backgrounds/legateend1");


            DOTween.To(() => { return Instance.BGTexture.color; }, x => Instance.BGTexture.color = x, new Color32(255, 255, 255, 255), scroll_time).SetEase(Ease.OutQuad);

        }
        else if (tag.ToLower() == "legateend2")
        {
            Instance.BGTexture.color = new Color32(0, 0, 0, 255);
            Instance.BGTexture.mainTexture = Resources.Load<Texture>("Textures/Backgrounds/legateend2");


            DOTween.To(() => { return Instance.BGTexture.color; }, x => Instance.BGTexture.color = x, new Color32(255, 255, 255, 255), scroll_time).SetEase(Ease.OutQuad);

        }else if(tag.ToLower() == "legateend1toblack"){
            // These variants run the other way: they start untinted and darken to opaque black.
            Instance.BGTexture.color = new Color32(255, 255, 255, 255);
            Instance.BGTexture.mainTexture = Resources.Load<Texture>("Textures/Backgrounds/legateend1");


            DOTween.To(() => { return Instance.BGTexture.color; }, x => Instance.BGTexture.color = x, new Color32(0, 0, 0, 255), scroll_time).SetEase(Ease.OutQuad);
        }else if(tag.ToLower() == "legateend3toblack"){
            Instance.BGTexture.color = new Color32(255, 255, 255, 255);
            Instance.BGTexture.mainTexture = Resources.Load<Texture>("Textures/Backgrounds/legateend3");

            DOTween.To(() => { return Instance.BGTexture.color; }, x => Instance.BGTexture.color = x, new Color32(0, 0, 0, 255), scroll_time).SetEase(Ease.OutQuad);

        }
        else
        {
            Debug.Log("time:" + scroll_time);
            Instance.BGTexture.color = new Color32(0, 0, 0, 0);


            // Any other tag is treated as a texture name under Textures/Backgrounds. It fades in
            // from transparent black to full white.
            Instance.BGTexture.mainTexture = Resources.Load<Texture>("Textures/Backgrounds/"+tag);


            DOTween.To(() => { return Instance.BGTexture.color; }, x => Instance.BGTexture.color = x, new Color32(255, 255, 255, 255), scroll_time).SetEase(Ease.OutQuad);

        }
    }

    /// <summary>
    /// "off", in any case, hides the item. Any other tag is used as the sprite name, resized to the
    /// sprite's native size with MakePixelPerfect, and then shown.
    /// </summary>
    public static void SetItem(string tag)
    {
        if(tag.ToLower() == "off")
        {
            Instance.ItemImage.cachedGameObject.SetActive(false);
        }
        else
        {
            Instance.ItemImage.spriteName = tag;
            Instance.ItemImage.MakePixelPerfect();
            Instance.ItemImage.cachedGameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Unknown or null actor entries are ignored. The emote is started with the same true flag that
    /// AddActors passes for the idle animation.
    /// </summary>
    public static void Emote(string actortag, string emotetag)
    {
        if (Actors.ContainsKey(actortag) && Actors[actortag] != null)
        {
            Actors[actortag].SetAnimation(emotetag, true);
        }
    }
}
