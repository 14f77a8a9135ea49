/*
 * Drives the endless run. Start builds the level's scene and places the first two tiles,
 * FixedUpdate advances through Scroll, and Update tracks the farthest distance reached. Tiles are
 * pooled chunks 150 units long: chunkIn is the newest, chunkOut the one before it, and each new
 * chunk is placed right after the last and filled with a database layout. Layouts get harder as
 * tilesAdded grows, and counters space out holes, Sharpnado powerups and gift cards. Reset shifts
 * the scene back once this object is 5000 units in, and resetDistance keeps the total distance
 * continuous.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class Scroller : MonoBehaviour
{
	private Preloader preloader;
	private int tileIndex;	
	private float chunkSize = 150;
	private Behaviour chunkIn;
	private Behaviour chunkOut;
	private Gameplay gameplay;
	/// <summary>
	/// Sum of every shift made by Reset; it is added back when measuring distance.
	/// </summary>
	private float resetDistance;	
	private float totalDistance;	
	/// <summary>
	/// Given in yards until Start converts it to units (20 yards becomes 30).
	/// </summary>
	private float startOffset = 20;
	/// <summary>
	/// Farthest distance reached, held in whole units; GetYards converts it for display.
	/// </summary>
	private int yardsInUnits;
	/// <summary>
	/// Capped at 50; only the thresholds 2, 7 and 12 change the difficulty.
	/// </summary>
	private int tilesAdded;
	private int previousLayoutIndex = -1;
	private string previousPowerup = string.Empty;
	/// <summary>
	/// Counts non-coin powerups placed since the last Sharpnado, up to 4.
	/// </summary>
	private int powerupsBetweenSharpnado;
	private int coinsBetweenGiftCard;
	/// <summary>
	/// Counts consecutive tiles whose layout has holes.
	/// </summary>
	private int holeTilesInSuccession;
	private ParticleSystem weather;
	
	public virtual void Start ()
	{
		var gameplayGo = GameObject.FindWithTag("Scene");
		gameplay = (Gameplay)gameplayGo.GetComponent(typeof(Gameplay));
		
		preloader = (Preloader)GameObject.Find("Preloader").GetComponent(typeof(Preloader));

		var stadiumTransform = GameObject.Find("Stadium").transform;
		var spriteTransform = stadiumTransform.Find("Sprite");
		spriteTransform.gameObject.renderer.material.mainTexture = (Texture2D)Resources.Load("Levels/" + Levels.Instance().selected.name + "/stadium_bg", typeof(Texture2D));
		var cameraTransform = stadiumTransform.Find("Camera");
		var colorCam = (Camera)cameraTransform.gameObject.GetComponent(typeof(Camera));
		colorCam.backgroundColor = Levels.Instance().selected.color;

		// The terrain is a child of this object, so it moves with the scroller. Its Strip child
		// becomes the player's ground below.
		GameObject terrain = (GameObject)Instantiate((GameObject)Resources.Load("Levels/" + Levels.Instance().selected.name + "/Terrain", typeof(GameObject)));
		terrain.transform.parent = this.transform;
		terrain.transform.localPosition = new Vector3(0,-0.75F,0);

		if(Levels.Instance().selected.weather.Length != 0 && !Graphics2.IsLowSpec())
		{
			var weatherGo = (GameObject)Instantiate((GameObject)Resources.Load("Weather/" + Levels.Instance().selected.weather, typeof(GameObject)));
			weather = (ParticleSystem)weatherGo.GetComponent(typeof(ParticleSystem)); 
			weather.transform.parent = this.transform;
		}

		// Adds the offset to the far clip plane of every direct child camera of the main camera.
		// It also moves the terrain along z by the same amount.
		if(Levels.Instance().selected.drawDistanceOffset != 0)
		{
			foreach (Transform camTransform in Camera.main.transform)
			{
				var cam = (Camera)camTransform.GetComponent(typeof(Camera));
				cam.farClipPlane += Levels.Instance().selected.drawDistanceOffset;
			}

			var z = terrain.transform.localPosition.z + Levels.Instance().selected.drawDistanceOffset;
			
			var temp = terrain.transform.localPosition;
			temp.z = z;
			terrain.transform.localPosition = temp;
		}

		gameplay.GetPlayer().SetNewground(terrain.transform.Find("Strip").gameObject);

		// The first tile gets no contents, so the run opens on an empty chunk; the second is
		// filled. Each AddTilePrefab call moves the previous chunk into chunkOut, which Scroll
		// relies on.
		AddTilePrefab();		
		IncrementTileIndex();
		
		AddTilePrefab();		
		AddTileContents();		
		IncrementTileIndex();
		
		Sound.Instance().musicMenu.Stop();
		
		gameplay.music.Play();
		
		// The instructions popup opens only while the Instructions preference is 0; the flag is
		// then set to 1.
		if(PlayerPrefs.GetInt("Instructions") == 0)
		{
			Popups.Instance().Open("Popups/PopupInstructions");
			PlayerPrefs.SetInt("Instructions", 1);
		}
		
		gameplay.sfxGameStart.Play();
		
		startOffset = GetYardsAsUnits(startOffset);
				
		var playerZ = gameplay.GetPlayer().transform.position.z + startOffset;		
		var playerPosition = gameplay.GetPlayer().transform.position;
		playerPosition.z = playerZ;		
		gameplay.GetPlayer().transform.position = playerPosition;
				
		// LateUpdate is called on the player and the camera right after the move, instead of
		// waiting for the frame's own calls.
		gameplay.GetPlayer().LateUpdate();
		var playerCamera = (PlayerCamera)Camera.main.gameObject.GetComponent(typeof(PlayerCamera));
		playerCamera.LateUpdate();
	}

	public virtual void FixedUpdate ()
	{
		Scroll();
		// Wakes the rigidbody whenever it reports sleeping.
		if(rigidbody.IsSleeping())
			rigidbody.WakeUp();
	}
	
	public virtual void Update ()
	{
		// Distance is the current local z, plus all earlier Reset shifts, minus the start offset.
		// yardsInUnits keeps only the largest whole value, so moving back never lowers it.
		totalDistance = transform.localPosition.z + resetDistance - startOffset;
		if(totalDistance > yardsInUnits)
			yardsInUnits = (int)totalDistance;
	}
	
	void Scroll ()
	{		
		if(chunkOut)
		{
			// A new tile is added once this object is 1.125 chunk lengths (168.75 units) past
			// chunkOut's position. chunkOut is disabled first, and AddTilePrefab then replaces it
			// with chunkIn.
			var z1 = chunkOut.transform.position.z + chunkSize * 1.125F;
			if(transform.position.z >= z1)
			{
				chunkOut.enabled = false;

				AddTilePrefab();		
				AddTileContents();		
				IncrementTileIndex();
			}
		}
				
		// At 5000 local units, Reset moves everything back by this object's local z.
		var endLength = 5000;
		if(transform.localPosition.z >= endLength)
			Reset();
	}

	void IncrementTileIndex ()
	{
		tileIndex++;
		if(tileIndex >= preloader.level.tiles.Length)
			tileIndex = 0;
	}
	
	void AddTilePrefab ()
	{	
		// Picks a random entry from the level's tile list, overwriting the index. AddTileContents
		// reads the same index afterwards.
		tileIndex = UnityEngine.Random.Range(0, preloader.level.tiles.Length);
			
		var tileId = preloader.level.tiles[tileIndex].id;
		
		if(chunkIn)
			chunkOut = chunkIn;
		
		// Gets a pooled chunk. The first goes at the gameplay origin; later ones go chunkSize past
		// the previous chunk.
		chunkIn = ObjectPools.Instance().GetGameObjectByPath("Levels/" + Levels.Instance().selected.name + "/Tile_" + tileId);
		chunkIn.transform.parent = gameplay.transform;
		if(chunkOut)
			chunkIn.transform.position = new Vector3(0, 0, chunkOut.transform.position.z + chunkSize);
		else
			chunkIn.transform.localPosition = new Vector3(0, 0, 0);
		
		chunkIn.enabled = true;
		
		if(Levels.Instance().selected.props.Length != 0)
		{
			// Five random props from the level's list go at x = 0, at z offsets of -60, -30, 0, 30
			// and 60 from the chunk, each keeping its own height.
			for(var i = 0; i < 5; i++)
			{
				var prop = ObjectPools.Instance().GetGameObjectByPath("Levels/" + Levels.Instance().selected.name + "/Props/" + Levels.Instance().selected.props[UnityEngine.Random.Range(0, Levels.Instance().selected.props.Length)]);
				prop.transform.parent = chunkIn.transform;
				prop.transform.position = new Vector3(0, prop.transform.position.y, chunkIn.transform.position.z + (i * 30) - 60);
				prop.enabled = true;
			}
		}
	}
	
	int GetLayoutIndex (DatabaseTile tile)
	{		
		var index = new int();
		if(tilesAdded < 2)
			index = UnityEngine.Random.Range(0, tile.easyLayoutCount);
		else if(tilesAdded < 7)
			index = UnityEngine.Random.Range(tile.easyLayoutCount, tile.easyLayoutCount + tile.mediumLayoutCount);
		else if(tilesAdded < 12)
			index = UnityEngine.Random.Range(tile.easyLayoutCount + tile.mediumLayoutCount, tile.easyLayoutCount + tile.mediumLayoutCount + tile.hardLayoutCount);
		else
			index = UnityEngine.Random.Range(tile.easyLayoutCount + tile.mediumLayoutCount + tile.hardLayoutCount, tile.layouts.Length);
	
		return index;
	}
	
	/// <summary>
	/// Returns a start and an exclusive end index for the current tier. The first 2 tiles are easy,
	/// the next 5 medium, the next 5 hard, and the rest expert up to the end of layouts. With 3
	/// easy, 4 medium and 2 hard layouts out of 12, tilesAdded 8 gives {7, 9}.
	/// </summary>
	int[] GetLayoutIndexBounds (DatabaseTile tile)
	{
		if(tilesAdded < 2)
			return new int[]{0, tile.easyLayoutCount};
		else if(tilesAdded < 7)
			return new int[]{tile.easyLayoutCount, tile.easyLayoutCount + tile.mediumLayoutCount};
		else if(tilesAdded < 12)
			return new int[]{tile.easyLayoutCount + tile.mediumLayoutCount, tile.easyLayoutCount + tile.mediumLayoutCount + tile.hardLayoutCount};
		else
			return new int[]{tile.easyLayoutCount + tile.mediumLayoutCount + tile.hardLayoutCount, tile.layouts.Length};
	}
	
	void AddTileContents ()
	{
		// Fills chunkIn from the database tile whose id matches the level tile AddTilePrefab
		// picked. A matching tile with no layouts is skipped and the search continues.
		var tileId = preloader.level.tiles[tileIndex].id;
		var rand = new int();
		for(var i = 0; i < preloader.database.tiles.Length; i++)
		{
			var tile = preloader.database.tiles[i];
			if(tile.id == tileId)
			{
				if(tile.layouts.Length == 0)
					continue;
				
				var layoutBounds = GetLayoutIndexBounds(tile);
				
				// The integer Random.Range excludes its upper bound, which matches the exclusive
				// end of the bounds.
				var layoutIndex = UnityEngine.Random.Range(layoutBounds[0], layoutBounds[1]);
				// Avoids using the same layout index twice in a row when the range holds another.
				while(layoutIndex == previousLayoutIndex && layoutBounds[1] - layoutBounds[0] > 1)
					layoutIndex = UnityEngine.Random.Range(layoutBounds[0], layoutBounds[1]);
				
				previousLayoutIndex = layoutIndex;
				
				var layout = tile.layouts[layoutIndex];
				// After a hole tile the next tile must not have holes: it walks down to a layout
				// without holes, then picks again at random among indices up to it. With none
				// below, the first layout is kept.
				while(holeTilesInSuccession >= 1 && layout.holes.Length != 0 && layoutIndex > 0)
				{
					layoutIndex--;
					layout = tile.layouts[layoutIndex];
					if(layout.holes.Length == 0)
					{
						layoutBounds[1] = layoutIndex + 1;
						layoutIndex = UnityEngine.Random.Range(layoutBounds[0], layoutBounds[1]);
						layout = tile.layouts[layoutIndex];
					}
				}

				// The walk above leaves a hole layout in place only when it reaches index 0, so
				// this count climbs past 1 only then.
				if(layout.holes.Length != 0)
					holeTilesInSuccession++;
				else
					holeTilesInSuccession = 0;
					
				Behaviour go = null;
				
				for(var j = 0; j < layout.holes.Length; j++)
				{				
					go = null;										
					var holeLayout = layout.holes[j];

					// Each hole takes the place of the slot at Center/section/_column_row in the
					// chunk. The slot's renderer is hidden, and a pooled Hole_type object is
					// placed at the slot's bounds centre with the slot's material and grid
					// position.
					var slot = chunkIn.transform.Find("Center").Find(holeLayout.section.ToString()).Find("_"+holeLayout.column+"_"+holeLayout.row).gameObject;
					slot.renderer.enabled = false;				
					
					go = ObjectPools.Instance().GetGameObjectByPath("Holes/Hole_" + holeLayout.type);					
					go.transform.parent = slot.transform.parent;
					go.transform.position = slot.renderer.bounds.center;
					go.enabled = true;
					
					var component = go.GetComponent(typeof(Hole));
					((Hole)component).SetParameters(slot.renderer.material, holeLayout.column, holeLayout.row);
				}
				
				for(var j = 0; j < layout.enemies.Length; j++)
				{
					go = null;
					var enemyLayout = layout.enemies[j];					
					var alternate = "";
					// One enemy in five with alternates tries a variant. Starting at a random
					// alternate, it walks the list and wraps around until the pool returns an
					// object for name plus alternate, or it is back where it began. Otherwise, or
					// when none is found, the plain name is used.
					if(enemyLayout.alternates.Length != 0)
					{
						rand = UnityEngine.Random.Range(0, 5);				
						var firstAlternate = -1;
						if(rand == 0)
							firstAlternate = UnityEngine.Random.Range(0, enemyLayout.alternates.Length);						
						if(firstAlternate >= 0)
						{
							rand = firstAlternate;
							while(!go && (alternate.Length == 0 || rand != firstAlternate))
							{								
								alternate = enemyLayout.alternates[rand];								
								go = ObjectPools.Instance().GetGameObjectByPath("Enemies/" + enemyLayout.name + alternate);
								if(!go)
								{
									rand++;
									if(rand > (enemyLayout.alternates.Length - 1))
										rand = 0;
								}
							}
						}
					}
					if(!go)
						go = ObjectPools.Instance().GetGameObjectByPath("Enemies/" + enemyLayout.name);
						
					// Enemies and powerups go under this object's parent, not the chunk. Layout x
					// is multiplied by lane spacing, and z is offset from the chunk's position.
					go.transform.parent = transform.parent;
					go.transform.position = new Vector3(enemyLayout.position.x * gameplay.GetLaneSpacing() + chunkIn.transform.position.x, 0, enemyLayout.position.z + chunkIn.transform.position.z);
					go.enabled = true;
				}
				
				for(var j = 0; j < layout.powerups.Length; j++)
				{
					go = null;
					var powerupLayout = layout.powerups[j];					
					var powerup = powerupLayout.name;
					// A non-coin powerup is replaced by a random one, excluding the previous
					// choice. Sharpnado is also excluded until four others have been placed since
					// the last one.
					if(powerup != "Coin")
					{
						var exclusions = new string[0];
						var exclusionList = new UnityScript.Lang.Array();
						exclusionList.Push(previousPowerup);
						if(powerupsBetweenSharpnado < 4)
						{
							exclusionList.Push("Sharpnado");
							powerupsBetweenSharpnado++;
						}
						exclusions = (string[])exclusionList.ToBuiltin(typeof(string));
						powerup = Powerups.GetRandomPowerup(exclusions);
						if(powerup == "Sharpnado")
							powerupsBetweenSharpnado = 0;
						previousPowerup = powerup;
					}
					else
					{
						// After 200 counted coins, each further coin has a one in five chance of
						// becoming a GiftCard, which restarts the count.
						if(coinsBetweenGiftCard >= 200)
						{
							rand = UnityEngine.Random.Range(0, 5);
							if(rand == 0)
								{
									powerup = "GiftCard";
									coinsBetweenGiftCard = 0;
								}
						}
						else
							coinsBetweenGiftCard++;
					}					
					go = ObjectPools.Instance().GetGameObjectByPath("Powerups/" + powerup);
					go.transform.parent = transform.parent;
					go.transform.position = new Vector3(powerupLayout.position.x * gameplay.GetLaneSpacing() + chunkIn.transform.position.x, 0, powerupLayout.position.z + chunkIn.transform.position.z);
					go.enabled = true;
				}
				
				break;
			}
		}
		
		if(tilesAdded < 50)
			tilesAdded++;
	}
	
	/// <summary>
	/// Moves every child of the gameplay object, except those named DontReset, back by this
	/// object's local z, and adds that amount to resetDistance so totalDistance carries on from the
	/// same value. Weather is switched to local simulation during the move and back to world
	/// afterwards.
	/// </summary>
	void Reset ()
	{
		GameObject[] children = null;
		var list = new UnityScript.Lang.Array();		
		Transform t = null;
		
		IEnumerator iterator = gameplay.transform.GetEnumerator();
		while(iterator.MoveNext())
		{
			t = iterator.Current as Transform;
			if(t.gameObject.name != "DontReset")
				list.Push(t.gameObject);
		}
		
		children = (GameObject[])list.ToBuiltin(typeof(GameObject));		
		var subtractive = transform.localPosition.z;
		if(weather)
			weather.simulationSpace = ParticleSystemSimulationSpace.Local;
		for(var i = 0; i < children.Length; i++)
		{
			var child = children[i];
			var z = child.transform.position.z - subtractive;			
			var temp = child.transform.position;
			temp.z = z;
			child.transform.position = temp;
		}
		if(weather)
			weather.simulationSpace = ParticleSystemSimulationSpace.World;
			
		resetDistance += subtractive;
	}
	
	public virtual float GetYardsAsUnits (float value)
	{
		if(value == 0)
			return 0;
			
		return value / GetYardsToUnitsScale();
	}
	
	public virtual float GetUnitsAsYards (float value)
	{
		return value * GetYardsToUnitsScale();
	}
	
	public virtual float GetYards ()
	{
		var yards = (int)(GetUnitsAsYards(yardsInUnits));
		// Caps the returned value at 99999999.
		if(yards > 99999999)
			yards = 99999999;
		return yards;
	}
	
	/// <summary>
	/// Yards per unit, so 30 units is 20 yards and GetYardsAsUnits(20) is 30.
	/// </summary>
	float GetYardsToUnitsScale ()
	{
		return 0.66666668F;
	}
}
