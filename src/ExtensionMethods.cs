/*
 * Shortcuts on GameObject and GameObject[] that reach the object's CanvasGroup, Image, Transform,
 * Animator or iTween. Drag and visibility go through one CanvasGroup per object, which is added on
 * first use. The alpha, colour, fill and sprite helpers expect an Image on the object. The tween
 * helpers build iTween hashes whose callback names and targets are passed on unchanged. So a
 * callback runs only if the target has a method of that name, and an empty name with a null target
 * asks for none.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shortcuts the level scripts use on their objects: drag and visibility through the CanvasGroup,
/// the Image's alpha, colour and sprite, transforms, the pointer, and tweens through iTween with
/// callbacks sent by name to a target object.
/// </summary>
public static class ExtensionMethods
{
    /// <summary>
    /// Returns the object's own CanvasGroup, or adds one on the first call, so EnableDrag and
    /// VisibleObj share a single group per object instead of stacking new ones.
    /// </summary>
    static CanvasGroup Group(GameObject obj)
    {
        CanvasGroup group = obj.GetComponent<CanvasGroup>();
        if (group == null)
            group = obj.AddComponent<CanvasGroup>();
        return group;
    }
    public static void EnableDrag(this GameObject obj, bool b = true)
    {
        // With false, pointer raycasts pass through the object and its children, so they cannot be
        // picked for a drag, yet they stay drawn.
        Group(obj).blocksRaycasts = b;
    }
    public static void EnableDrag(this GameObject[] objs, bool b = true)
    {
        for (int i = 0; i < objs.Length; i++)
            objs[i].EnableDrag(b);
    }
    /// <summary>
    /// Hides or shows the object and its children without deactivating them.
    /// </summary>
    public static void VisibleObj(this GameObject obj, bool b)
    {
        // Only alpha changes, and blocksRaycasts is left as it was, so a hidden object still takes
        // the pointer unless EnableDrag(false) is also called.
        Group(obj).alpha = b ? 1 : 0;
    }
    public static void Active(this GameObject[] objs, bool b)
    {
        for (int i = 0; i < objs.Length; i++)
            objs[i].SetActive(b);
    }
    public static void setAlpha(this GameObject obj, float a)
    {
        // Color is a struct, so it is read out, changed and written back; a field of the copy that
        // img.color returns cannot be set in place.
        Image img = obj.GetComponent<Image>();
        Color c = img.color;
        c.a = a;
        img.color = c;
    }
    public static float getAlpha(this GameObject obj)
    {
        return obj.GetComponent<Image>().color.a;
    }
    public static void setAlpha(this GameObject[] objs, float a)
    {
        for (int i = 0; i < objs.Length; i++)
            objs[i].setAlpha(a);
    }
    /// <summary>
    /// The sum of the items' alphas, so sum / Length is the average.
    /// </summary>
    public static float getAlpha(this GameObject[] objs)
    {
        // For three dust pieces at alphas 1, 0.5 and 0 this returns 1.5, an average of 0.5; an
        // empty array gives 0.
        float sum = 0;
        for (int i = 0; i < objs.Length; i++)
            sum += objs[i].getAlpha();
        return sum;
    }
    public static void SetColor(this GameObject obj, Color c)
    {
        obj.GetComponent<Image>().color = c;
    }
    public static void FillValue(this GameObject obj, float v)
    {
        obj.GetComponent<Image>().fillAmount = v;
    }
    public static Sprite GetSprite(this GameObject obj)
    {
        return obj.GetComponent<Image>().sprite;
    }
    /// <summary>
    /// With resize, the object is sized to the sprite times ratio, as CommonManager.SetSprite does.
    /// </summary>
    public static void SetSprite(this GameObject obj, Sprite spr, float ratio = 100f, bool resize = true)
    {
        // Without resize only the Image's sprite is swapped, and the object keeps its current
        // size.
        if (resize)
            CommonManager.SetSprite(obj, spr, ratio);
        else
            obj.GetComponent<Image>().sprite = spr;
    }
    public static Vector3 GetPosition(this GameObject obj)
    {
        return obj.transform.position;
    }
    public static Vector3 GetPosition(this Transform t)
    {
        return t.position;
    }
    public static void SetPosition(this GameObject obj, GameObject other)
    {
        obj.transform.position = other.transform.position;
    }
    public static void SetPosition(this GameObject obj, Vector3 pos)
    {
        obj.transform.position = pos;
    }
    public static void SetPosition(this GameObject obj, float x, float y, float z)
    {
        obj.transform.position = new Vector3(x, y, z);
    }
    public static void SetPosition(this Transform t, float x, float y, float z)
    {
        t.position = new Vector3(x, y, z);
    }
    public static void SetLocalPosition(this GameObject obj, float x, float y, float z)
    {
        obj.transform.localPosition = new Vector3(x, y, z);
    }
    public static Vector3 GetScale(this GameObject obj)
    {
        return obj.transform.localScale;
    }
    public static void SetScale(this GameObject obj, float s)
    {
        obj.transform.localScale = new Vector3(s, s, s);
    }
    public static void SetScale(this GameObject obj, GameObject other)
    {
        obj.transform.localScale = other.transform.localScale;
    }
    public static void SetScale(this GameObject obj, float x, float y, float z)
    {
        obj.transform.localScale = new Vector3(x, y, z);
    }
    public static void SetRotation(this GameObject obj, GameObject other)
    {
        obj.transform.rotation = other.transform.rotation;
    }
    public static void SetRotation(this GameObject obj, float x, float y, float z)
    {
        obj.transform.eulerAngles = new Vector3(x, y, z);
    }
    public static float getDistance(this GameObject obj, GameObject other)
    {
        return Vector3.Distance(obj.transform.position, other.transform.position);
    }
    /// <summary>
    /// Moves the object to the pointer's world position, keeping its own z.
    /// </summary>
    public static Vector3 getMousePosition(this GameObject obj)
    {
        // ScreenToWorldPoint takes its z from the camera and the pointer's z, so the object's own
        // z is put back to keep it on its plane; the object is moved as well as the point
        // returned.
        Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        pos.z = obj.transform.position.z;
        obj.transform.position = pos;
        return pos;
    }
    public static bool NameCheck(this GameObject obj)
    {
        int n;
        // True only when the whole name parses as an int, so a tool named "0" passes and one named
        // "dust" does not.
        return int.TryParse(obj.name, out n);
    }
    public static int Length(this GameObject obj)
    {
        return obj.transform.childCount;
    }
    /// <summary>
    /// Fills objs in order from the parent's first children; objs.Length must not exceed the child
    /// count or GetChild fails, and children beyond that length are left out.
    /// </summary>
    public static void getObjectsFromGroup(GameObject[] objs, GameObject parent)
    {
        for (int i = 0; i < objs.Length; i++)
            objs[i] = parent.transform.GetChild(i).gameObject;
    }
    public static void SetPositionAndVisible(this GameObject arrow, GameObject target, bool b)
    {
        arrow.SetPosition(target);
        arrow.SetActive(b);
    }
    /// <summary>
    /// Shows the hint hand at from and moves it to to over time, over and over, until HideHand.
    /// </summary>
    public static void arrowhandAnim(this GameObject hand, GameObject from, GameObject to, float time = 1f)
    {
        // Activated and placed at from before the tween starts, so each call restarts the loop
        // from the same point even if an earlier loop is running.
        hand.SetActive(true);
        hand.SetPosition(from);
        iTween.MoveTo(hand, iTween.Hash("position", to.GetPosition(), "time", time, "looptype", iTween.LoopType.loop));
    }
    public static void HideHand(this GameObject hand)
    {
        // Stops every iTween on the hand first, so a looping move does not go on while the hand is
        // hidden.
        iTween.Stop(hand);
        hand.SetActive(false);
    }
    public static void popUp(this GameObject obj, float from, float to, float time, GameObject target = null, string oncomplete = "")
    {
        // The scale jumps to from at once and then tweens evenly on all axes, so popUp(0, 1, 0.3f)
        // grows the object from nothing to full size in 0.3 seconds.
        obj.SetScale(from);
        obj.scaleTo(to, to, to, time, target, oncomplete);
    }
    public static void scaleTo(this GameObject obj, float x, float y, float z, float time, GameObject target = null, string oncomplete = "")
    {
        iTween.ScaleTo(obj, iTween.Hash("scale", new Vector3(x, y, z), "time", time, "oncomplete", oncomplete, "oncompletetarget", target));
    }
    public static void moveTo(this GameObject obj, GameObject from, GameObject to, float time = 1f, GameObject target = null, string oncomplete = "", int param = 0)
    {
        // Jumps to from first, so the move always starts there; param is handed to the oncomplete
        // method through oncompleteparams.
        obj.SetPosition(from);
        iTween.MoveTo(obj, iTween.Hash("position", to.GetPosition(), "time", time, "oncomplete", oncomplete, "oncompletetarget", target, "oncompleteparams", param));
    }
    public static void moveToEffect(this GameObject obj, GameObject from, GameObject to, iTween.EaseType ease, float time, GameObject target = null, string oncomplete = "")
    {
        obj.SetPosition(from);
        iTween.MoveTo(obj, iTween.Hash("position", to.GetPosition(), "time", time, "easetype", ease, "oncomplete", oncomplete, "oncompletetarget", target));
    }
    public static void RotateToZ(this GameObject obj, GameObject target, float z, float time)
    {
        iTween.RotateTo(target, iTween.Hash("rotation", new Vector3(0, 0, z), "time", time));
    }
    /// <summary>
    /// Tweens a value from from to to, sending onupdate with each value and oncomplete at the end.
    /// </summary>
    public static void ValueUpdate(this GameObject obj, float from, float to, float time, GameObject target, string onupdate, string oncomplete)
    {
        // The tween runs on obj, but both the update and the completion messages go to target,
        // which must have methods named onupdate and oncomplete.
        iTween.ValueTo(obj, iTween.Hash("from", from, "to", to, "time", time, "onupdate", onupdate, "onupdatetarget", target, "oncomplete", oncomplete, "oncompletetarget", target));
    }
    public static void FadeTo(this GameObject obj, float from, float to, float time)
    {
        // The start alpha is set on the Image at once, so the fade begins from from, not from the
        // current alpha.
        obj.setAlpha(from);
        iTween.FadeTo(obj, iTween.Hash("alpha", to, "time", time));
    }
    public static void Play(this GameObject obj, string state, bool b)
    {
        Animator anim = obj.GetComponent<Animator>();
        // With b false the state is still chosen, but the Animator is disabled and does not
        // advance.
        anim.enabled = b;
        anim.Play(state);
    }
    public static void HAdHideAndSetDefaultPos(this GameObject hAd)
    {
        hAd.SetActive(false);
        // The object is hidden and moved back to its parent's origin.
        hAd.transform.localPosition = Vector3.zero;
    }
}
