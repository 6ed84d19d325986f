/*
 * Simulates a physical roll of up to six dice and reports the face values. Start builds a fixed
 * pool of dice and shadow objects and a table of face textures. throwDice activates the first N
 * dice with random spin and force, then a coroutine polls until every rigidbody sleeps, reads each
 * die's upward face and sends the list to rollDelegate. While a throw is live, Update keeps a
 * ground shadow under each die and lets a hard shake of the device jostle dice near the floor.
 * Jostling posts notifications that stop and restart the dice wall.
 */
using UnityEngine;
using System.Collections;

public class BBDiceThrower : MonoBehaviour
{
	public GameObject rollDelegate;
	public Camera diceCamera;
	
	private GameObject[] dice;
	private GameObject[] diceShadows;
	public GameObject dicePrefab;
	public GameObject shadowPrefab;
	public Texture2D[] diceTextures;
	
	public Vector3 throwVector = Vector3.down;
	public Vector3 randomVector = Vector3.zero;
	public Vector3 shadowOffsetVector = new Vector3(1.4f, 0f, 0.9f);
	public string delegateMessage = "rollDidFinishWithValues";
	/// <summary>
	/// Fixes the pool size. A throw of more dice than this indexes past the end of dice and
	/// diceShadows.
	/// </summary>
	private int maxDice = 6;
	
	private Hashtable hashTextures;
	public float jostleBounce = 10f;
	public float jostleForce = 20f;
	
	/// <summary>
	/// Captured from the first shadow so that Update changes only x and y and keeps the prefab's z
	/// scale.
	/// </summary>
	private Vector3 shadowStartingScale;
	
	
	/// <summary>
	/// Number of dice in the current throw. Only the first diceCount pool entries are updated and
	/// read.
	/// </summary>
	private int diceCount;
	private bool isThrowing;
	private bool isJostle;
	
	public bool textureFromConfig = true;
	
	// Use this for initialization
	void Start () 
	{
		dice = new GameObject[maxDice];
		diceShadows = new GameObject[maxDice];
		for (int i=0; i<maxDice; i++)
		{
			dice[i] = (GameObject)Instantiate(dicePrefab);
			dice[i].name = "die"+i;
			
			diceShadows[i] = (GameObject)Instantiate(shadowPrefab);
		}
		shadowStartingScale = diceShadows[0].transform.localScale;
		
		// reset runs before the texture table is built, so diceCamera must already be assigned
		// when Start runs.
		reset();
		
		hashTextures = new Hashtable();
		hashTextures.Add(BBConstants.BBDICE_COLOR.BBDICE_COLOR_RED.ToString(),
							getConfigDiceColor(BBConstants.BBDICE_COLOR.BBDICE_COLOR_RED.ToString()));
		hashTextures.Add(BBConstants.BBDICE_COLOR.BBDICE_COLOR_BLUE.ToString(),
							getConfigDiceColor(BBConstants.BBDICE_COLOR.BBDICE_COLOR_BLUE.ToString()));
		hashTextures.Add(BBConstants.BBDICE_COLOR.BBDICE_COLOR_BLACK.ToString(),
							getConfigDiceColor(BBConstants.BBDICE_COLOR.BBDICE_COLOR_BLACK.ToString()));
		hashTextures.Add(BBConstants.BBDICE_COLOR.BBDICE_COLOR_GREEN.ToString(),
							getConfigDiceColor(BBConstants.BBDICE_COLOR.BBDICE_COLOR_GREEN.ToString()));
		hashTextures.Add(BBConstants.BBDICE_COLOR.BBDICE_COLOR_ORANGE.ToString(),
							getConfigDiceColor(BBConstants.BBDICE_COLOR.BBDICE_COLOR_ORANGE.ToString()));
		// With config colors off, diceTextures[i] replaces the color whose enum value is i, and
		// only for indices present in both lists.
		if (!textureFromConfig)
		{
			for (int i=0; i<hashTextures.Keys.Count; i++)
			{
				if (i < diceTextures.Length)
				{
					hashTextures[((BBConstants.BBDICE_COLOR)i).ToString()] = diceTextures[i];	
				}
			}
		}
		
		
	}
	
	// Update is called once per frame
	public void Update () 
	{
		if (!isThrowing)
		{
			return;
		}
		
		for (int i=0; i<diceCount; i++)
		{
			Vector3 dPos = dice[i].transform.position;
			// Above y = 6 the die counts as airborne and its shadow is hidden.
			if (dPos.y > 6f)
			{
				diceShadows[i].active = false;
			}
			else
			{
				// Input.acceleration is in units of gravity, so a squared magnitude above 2 means
				// a shake stronger than about 1.41 g while the die is low.
				if ((dPos.y < 1.2)&&((Input.acceleration.sqrMagnitude > 2f)))
				{
					jostleDie(dice[i]);
				}
				else if (isJostle)
				{
					isJostle = false;
					BBNotificationServer.instance.postNotification("BBDiceWallStartMoving");
				}
				
				diceShadows[i].active = true;
				// The shadow shrinks with height: at y = 4 the size is 0.25 and the scale 0.625.
				// Below y = 1, or at negative heights, the size is capped at 1, giving a scale of
				// 2.5.
				float shadowSize = 1f/dPos.y;
				if (Mathf.Abs(shadowSize) > 1f )
				{
					shadowSize = 1f;
				}
				dPos.y = 0f;
				diceShadows[i].transform.position = dPos + shadowOffsetVector;
				Vector3 sVec = shadowStartingScale;
				sVec.x = shadowSize*2.5f;
				sVec.y = shadowSize*2.5f;
				diceShadows[i].transform.localScale = sVec;
			}
		}
	}
	
	public void jostleDie(GameObject die)
	{
		// Only the first jostle of a run posts the stop notification.
		if (!isJostle)
		{
			BBNotificationServer.instance.postNotification("BBDiceWallStopMoving");
		}
		isJostle = true;
		
		Vector3 jVec = Input.acceleration;
		// The horizontal push follows the device tilt and the vertical part is replaced by
		// jostleBounce, so with the defaults the upward force is 10 × 20 = 200.
		jVec.y = Vector3.up.y*jostleBounce;
		die.rigidbody.AddForce(jVec*jostleForce);
		die.rigidbody.AddTorque(Input.acceleration*10f);
	}
	
	public void reset()
	{
		diceCamera.enabled = false;
		isThrowing = false;
		diceCount = 0;
		foreach (GameObject go in dice)
		{
			// Each die is parked within 2 units of the thrower, put to sleep and hidden, so the
			// next throw starts from rest.
			go.transform.position = transform.position + (Random.insideUnitSphere*2f);
			go.rigidbody.Sleep();
			go.active = false;
		}
		foreach (GameObject go in diceShadows)
		{
			go.active = false;
		}
	}
	
	public void throwDice(int diceCount)
	{
		diceCamera.enabled = true;
		doThrowDice(diceCount);
		StartCoroutine(checkDiceValues());
		BBNotificationServer.instance.postNotification("BBDiceWallStartMoving");
	}

	/// <summary>
	/// Polls every 0.05 s. The roll ends only once every rigidbody reports sleeping.
	/// </summary>
	IEnumerator checkDiceValues()
	{
		bool rollFinished = false;
		while (!rollFinished)
		{
			yield return new WaitForSeconds(.05f);
			rollFinished = allDiceAreSleeping();
		}
		reportDiceValues();
		BBNotificationServer.instance.postNotification("BBDiceWallStopMoving");
	}	

	public void reportDiceValues()
	{
		isThrowing = false;
		
		ArrayList vals = new ArrayList();
		for (int i=0; i<diceCount; i++)
		{
			vals.Add(rollValue(dice[i]));
		}
		// An empty throw still reports a single 4, so the receiver always gets at least one value.
		if (vals.Count == 0)
		{
			vals.Add(4);
		}
		rollDelegate.SendMessage(delegateMessage, vals, SendMessageOptions.DontRequireReceiver);
	}
	
	public bool allDiceAreSleeping()
	{
		// Checks the whole pool, not only the dice of this throw.
		foreach (GameObject go in dice)
		{
			if (!go.rigidbody.IsSleeping())
			{
				return false;
			}
		}
		return true;
	}
	
	public void doThrowDice(int numberOfDice)
	{
		if (PlayerPrefs.GetInt("BBSoundEffectsOn") == 1)
		{
			audio.Play();	
		}
		
		isThrowing = true;
		diceCount = numberOfDice;
		Vector3 tVec = throwVector;
		
		// Each die gets its own random offset per axis, drawn between -randomVector and
		// +randomVector. A zero randomVector gives every die the same force and no torque.
		for (int i=0; i<diceCount; i++)
		{
			dice[i].active = true;
			diceShadows[i].active = true;
			
			dice[i].transform.rotation = Random.rotation;
			tVec = throwVector + new Vector3(Random.Range(-randomVector.x, randomVector.x),
												Random.Range(-randomVector.y, randomVector.y),
												Random.Range(-randomVector.z, randomVector.z));
			dice[i].rigidbody.AddForce(tVec);
			
			dice[i].rigidbody.AddTorque(new Vector3(Random.Range(-randomVector.x, randomVector.x),
															Random.Range(-randomVector.y, randomVector.y),
															Random.Range(-randomVector.z, randomVector.z)) );
		}
	}
	
	/// <summary>
	/// The face is read from which local axis points most nearly up. A dot product above 0.75 means
	/// the axis is within about 41 degrees of vertical: forward up gives 3 and down 4, right gives
	/// 2 and 5, up gives 1 and 6.
	/// </summary>
	public int rollValue(GameObject die)
	{
		float fD = Vector3.Dot(die.transform.forward, Vector3.up);
		if (fD > 0.75f)
		{
			return 3;
		}
		if (fD < -0.75f)
		{
			return 4;
		}
		float rD = Vector3.Dot(die.transform.right, Vector3.up);
		if (rD > 0.75f)
		{
			return 2;
		}
		if (rD < -0.75f)
		{
			return 5;
		}
		float uD = Vector3.Dot(die.transform.up, Vector3.up);
		if (uD > 0.75f)
		{
			return 1;
		}
		if (uD < -0.75f)
		{
			return 6;
		}
		
		// If no axis passed the threshold, the largest absolute dot wins. For fD 0.6, rD -0.7, uD
		// 0.3: val starts at 3, becomes 5 because |rD| is larger, and uD does not beat 0.7.
		int val = 4;
		
		if (fD > 0f)
		{
			val = 3;
		}
		
		float comp = fD;
		if (Mathf.Abs(rD) > Mathf.Abs(comp))
		{
			comp = rD;
			val = 2;
			if (rD < 0f)
			{
				val = 5;
			}
		}
			
		
		if (Mathf.Abs(uD) > Mathf.Abs(comp))
		{
			comp = uD;
			val = 1;
			if (uD < 0f)
			{
				val = 6;
			}
		}
		return val;
	}
	
	public void setDiceColorKey(string colorKey)
	{
		for (int i=0; i<maxDice; i++)
		{
			setDiceColorKey(colorKey, i);
		}
	}

	public void setDiceColorKey(string colorKey, int index)
	{
		// A key missing from hashTextures yields null, which clears the die's texture.
		dice[index].renderer.material.mainTexture = (hashTextures[colorKey] as Texture2D);
	}
	
	public Texture2D getConfigDiceColor(string colorKey)
	{
		Color color = BBConfigManager.instance.colorForKey(colorKey);
		
		// The x = 0 column holds the configured color and the x = 1 column holds white. Point
		// filtering and clamping stop the two colors from blending.
		Texture2D temp = new Texture2D(2, 2, TextureFormat.ARGB32, false);
		temp.SetPixel(0,0, color);
		temp.SetPixel(0,1, color);
		temp.SetPixel(1,0, Color.white);
		temp.SetPixel(1,1, Color.white);
		temp.Apply();

		temp.filterMode = FilterMode.Point;
		temp.wrapMode = TextureWrapMode.Clamp;

		return temp;
	}
}
