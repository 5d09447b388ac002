/*
 * On click, sends the named message to the target, or to this object if none is set, then plays
 * the shared button sound.
 */
using UnityEngine;

public class ButtonOnClick : UIButtonSound
{
    public GameObject target;
    public string message;
    
    private void OnClick()
    {
        Send();
        SoundManager.Instance.PlaySound(SoundManager.Instance.button, true, 1f);
    }
    
    private void Send ()
    {
		if (string.IsNullOrEmpty(message)) return;

		if (target == null) target = gameObject;
		target.SendMessage(message, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
