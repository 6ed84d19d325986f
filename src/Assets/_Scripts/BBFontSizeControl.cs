/*
 * Steps the font size by 1 between minFontSize and maxFontSize. The value is stored in PlayerPrefs
 * under BBFontSize (10 when unset) and shown on sizeLabel. Each change posts BBUpdateFont to
 * observers.
 */
using UnityEngine;

public class BBFontSizeControl : BBMenuButton
{
	public BBAutoSizeText sizeLabel;
	public BBAutoSizeText nameLabel;
	
	private float fontSize;
	public float minFontSize = 5f;
	public float maxFontSize = 15f;
	
	// Use this for initialization
	void Start ()
	{
		fontSize = PlayerPrefs.GetFloat("BBFontSize",10f);
		sizeLabel.setContent(string.Empty+fontSize);
	}
	
	public virtual void layoutSubviews()
	{
		float size = BBConfigManager.instance.floatForKey("unityMenuLabelFontScale");
		sizeLabel.gameObject.SendMessage("setContentScale",size,SendMessageOptions.DontRequireReceiver);
		nameLabel.gameObject.SendMessage("setContentScale",size,SendMessageOptions.DontRequireReceiver);
	}
	
	public void plusSize()
	{
		fontSize += 1f;
		// The value is clamped, not wrapped: at 15, pressing plus keeps 15 but still saves and
		// posts.
		if(fontSize > maxFontSize)
		{
			fontSize = maxFontSize;
		}
		PlayerPrefs.SetFloat("BBFontSize",fontSize);
		sizeLabel.setContent(string.Empty+fontSize);
		BBNotificationServer.instance.postNotification("BBUpdateFont");
	}

	public void minusSize()
	{
		fontSize -= 1f;
		if(fontSize < minFontSize)
		{
			fontSize = minFontSize;
		}
		PlayerPrefs.SetFloat("BBFontSize",fontSize);
		sizeLabel.setContent(string.Empty+fontSize);
		BBNotificationServer.instance.postNotification("BBUpdateFont");
	}
}
