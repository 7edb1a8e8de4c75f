/*
 * Scrolls up to three tiled weather images across the screen for rain, snow, sparkle, water and
 * similar effects. The constructor picks the images from the weather type and the precipitation
 * direction. UpdatePositions, called on each update, moves each layer's texture offset at its own
 * speed and adds a slowly wandering global drift. Render draws every loaded layer over a fixed
 * area using those offsets. AddToLocation wraps offsets that move in a nonzero direction back into
 * one 512 tile.
 */
using System;
using UnityEngine;

public class WeatherAnimator
{
	public SceneWeatherType Type;
	public PrecipitationDirection Direction;
	public GameImage Layer1Image;
	public GameImage Layer2Image;
	public GameImage Layer3Image;
	/// <summary>
	/// Per-layer texture offsets. Render passes them as UV positions, and AddToLocation changes
	/// them.
	/// </summary>
	int Layer1X = 0;
	int Layer1Y = 0;
	int Layer2X = 0;
	int Layer2Y = 0;
	int Layer3X = 0;
	int Layer3Y = 0;
	public bool AreLayersAdditive = false;
	/// <summary>
	/// Drift added on top of the layer speeds. It steps by 1 toward a random target each time the
	/// countdown below expires.
	/// </summary>
	private int GlobalXOffset = 0;
	private int TargetGlobalXOffset = 0;
	private int GlobalYOffset = 0;
	private int TargetGlobalYOffset = 0;
	/// <summary>
	/// Countdown in game delta time between drift steps, reset to a random value between 0.6 and 5
	/// at each step.
	/// </summary>
	private float GlobalOffsetRemainingTime = 0f;

	public const int TILE_SIZE = 512;
	/// <summary>
	/// The draw area is three tiles wide and two tiles high: 1536 by 1024.
	/// </summary>
	public const int DRAW_WIDTH = TILE_SIZE * 3;
	public const int DRAW_HEIGHT = TILE_SIZE * 2;

	/// <summary>
	/// The enum is cast by value, so this relies on WeatherType and SceneWeatherType sharing
	/// numbers for the same weather.
	/// </summary>
	public WeatherAnimator( WeatherType Type, PrecipitationDirection Direction ) : this( (SceneWeatherType)Type, Direction ) { }

	public WeatherAnimator( SceneWeatherType Type, PrecipitationDirection Direction )
	{
		this.Type = Type;
		this.Direction = Direction;
		switch ( this.Type )
		{
			case SceneWeatherType.RainDark:
			case SceneWeatherType.RainLight:
			{
				string Folder = this.Type == SceneWeatherType.RainLight ? "Images/Weather/RainLight/" : "Images/Weather/RainDark/";
				// A direction other than these three leaves both images null, so Render draws
				// nothing for it.
				switch ( this.Direction )
				{
					case PrecipitationDirection.Down:
						this.Layer1Image = Cutscene.LoadImageRaw( Folder + "1", 32, TextureWrapMode.Clamp );
						this.Layer2Image = Cutscene.LoadImageRaw( Folder + "2", 32, TextureWrapMode.Clamp );
						break;
					case PrecipitationDirection.DiagonalLeft:
						this.Layer1Image = Cutscene.LoadImageRaw( Folder + "DiagonalLeft1", 32, TextureWrapMode.Clamp );
						this.Layer2Image = Cutscene.LoadImageRaw( Folder + "DiagonalLeft2", 32, TextureWrapMode.Clamp );
						break;
					case PrecipitationDirection.DiagonalRight:
						this.Layer1Image = Cutscene.LoadImageRaw( Folder + "DiagonalRight1", 32, TextureWrapMode.Clamp );
						this.Layer2Image = Cutscene.LoadImageRaw( Folder + "DiagonalRight2", 32, TextureWrapMode.Clamp );
						break;
				}
				return;
			}
			case SceneWeatherType.Snow:
			{
				String Folder = "Images/Weather/Snow/";
				this.Layer1Image = Cutscene.LoadImageRaw( Folder + "1", 32, TextureWrapMode.Clamp );
				this.Layer2Image = Cutscene.LoadImageRaw( Folder + "2", 32, TextureWrapMode.Clamp );
				// The third snow layer reuses image 1, and UpdatePositions gives it its own speed,
				// so one texture scrolls at a third rate.
				this.Layer3Image = Cutscene.LoadImageRaw( Folder + "1", 32, TextureWrapMode.Clamp );
				return ;
			}
			case SceneWeatherType.SnowLight:
			{
				String Folder = "Images/Weather/SnowLight/";
				this.Layer1Image = Cutscene.LoadImageRaw( Folder + "1", 32, TextureWrapMode.Clamp );
				this.Layer2Image = Cutscene.LoadImageRaw( Folder + "2", 32, TextureWrapMode.Clamp );
				return ;
			}
			case SceneWeatherType.Sparkle:
			{
				String Folder = "Images/Weather/Sparkle/";
                this.Layer1Image = Cutscene.LoadImageRaw( Folder + "1", 32, TextureWrapMode.Clamp );
                this.Layer2Image = Cutscene.LoadImageRaw( Folder + "2", 32, TextureWrapMode.Clamp );
				// Sparkle layers are drawn with the additive shader in Render.
				this.AreLayersAdditive = true;
				return ;
			}
			case SceneWeatherType.Water:
			{
				String Folder = "Images/Weather/Water/";
				this.Layer1Image = Cutscene.LoadImageRaw( Folder + "1", 32, TextureWrapMode.Clamp );
				this.Layer2Image = Cutscene.LoadImageRaw( Folder + "2", 32, TextureWrapMode.Clamp );
				return ;
			}
			case SceneWeatherType.AIWar:
			{
				String Folder = "Images/Weather/AIWar/";
				this.Layer1Image = Cutscene.LoadImageRaw( Folder + "1", 32, TextureWrapMode.Clamp );
				this.Layer2Image = Cutscene.LoadImageRaw( Folder + "2", 32, TextureWrapMode.Clamp );
				return ;
			}
		}

	}
	public void UpdatePositions(int PrecipitationDrift)
	{
		switch ( this.Type )
		{
			case SceneWeatherType.RainDark:
			case SceneWeatherType.RainLight:
			{
				if ( GlobalOffsetRemainingTime > 0f )
				{
					GlobalOffsetRemainingTime -= World.Instance.GetGameDeltaTime( false );
				}
				else
				{
					// Each drift step moves one unit toward the target, or down by one when
					// already equal. From 0 with a target of 0, the drift goes to -1, then back to
					// 0, where a new target is drawn.
					if ( TargetGlobalXOffset > GlobalXOffset )
						GlobalXOffset++;
					else
						GlobalXOffset--;
					
					if ( GlobalXOffset == TargetGlobalXOffset )
						TargetGlobalXOffset = Configuration.PermanentRandom.Next( -12, 12 );
					
					GlobalOffsetRemainingTime = Configuration.PermanentRandom.NextFloat(0.6f, 5f);
				}
				// This branch steps only the X drift, so rain's Y offsets receive GlobalYOffset
				// unchanged from its start.
				switch ( this.Direction )
				{
					case PrecipitationDirection.Down:
					{
						// Straight rain moves only in Y, layer 1 by 6 and layer 2 by 9 per update;
						// no X drift is applied.
						AddToLocation(ref Layer1Y, 6, GlobalYOffset );
				        AddToLocation(ref Layer2Y, 9, GlobalYOffset);
						return ;
					}
					case PrecipitationDirection.DiagonalLeft:
					{
						// Leftward rain has negative X speeds, so AddToLocation drops any positive
						// drift and keeps negative drift.
						AddToLocation(ref Layer1X, -3, GlobalXOffset);
					    AddToLocation(ref Layer1Y, 6, GlobalYOffset);
					    AddToLocation(ref Layer2X, -6, GlobalXOffset);
					    AddToLocation(ref Layer2Y, 9, GlobalYOffset);
						return ;
					}
					case PrecipitationDirection.DiagonalRight:
					{
						AddToLocation(ref Layer1X, 3, GlobalXOffset);
					    AddToLocation(ref Layer1Y, 6, GlobalYOffset);
					    AddToLocation(ref Layer2X, 6, GlobalXOffset);
					    AddToLocation(ref Layer2Y, 9, GlobalYOffset);
						return ;
					}
				}

				break;
			}
			case SceneWeatherType.Snow:
			{
				if ( GlobalOffsetRemainingTime > 0f )
				{
					GlobalOffsetRemainingTime -= World.Instance.GetGameDeltaTime( false );
				}
				else
				{
					if ( TargetGlobalXOffset > GlobalXOffset )
						GlobalXOffset++;
					else
						GlobalXOffset--;
					
					if ( GlobalXOffset == TargetGlobalXOffset )
						TargetGlobalXOffset = Configuration.PermanentRandom.Next( -12, 12 );
					
					GlobalOffsetRemainingTime = Configuration.PermanentRandom.NextFloat(0.6f, 5f);
				}
			    // Snow's sideways speed comes from the caller's PrecipitationDrift. When that is
			    // 0, the drift is added in either sign and the X offset is not wrapped.
			    AddToLocation(ref Layer1X, PrecipitationDrift, GlobalXOffset);
			    AddToLocation(ref Layer1Y, 2, GlobalYOffset);
			    AddToLocation(ref Layer2X, PrecipitationDrift, GlobalXOffset);
			    AddToLocation(ref Layer2Y, 4, GlobalYOffset);
			    AddToLocation(ref Layer3X, PrecipitationDrift, GlobalXOffset);
			    AddToLocation(ref Layer3Y, 3, GlobalYOffset);
				return;
			}
			case SceneWeatherType.SnowLight:
			{
				// Light snow and sparkle never step the drift here, so they use whatever drift
				// values the instance already holds.
				AddToLocation(ref Layer1X, PrecipitationDrift, GlobalXOffset);
			    AddToLocation(ref Layer1Y, 1, GlobalYOffset);
			    AddToLocation(ref Layer2X, PrecipitationDrift, GlobalXOffset);
			    AddToLocation(ref Layer2Y, 2, GlobalYOffset);
				return;
			}
			case SceneWeatherType.Sparkle:
			{
				AddToLocation(ref Layer1X, PrecipitationDrift, GlobalXOffset);
			    // Sparkle rises: negative Y speeds move the offset upward, and values below 0 wrap
			    // back into the tile.
			    AddToLocation(ref Layer1Y, -1, GlobalYOffset);
			    AddToLocation(ref Layer2X, PrecipitationDrift, GlobalXOffset);
			    AddToLocation(ref Layer2Y, -2, GlobalYOffset);
				return ;
			}
			case SceneWeatherType.Water:
			case SceneWeatherType.AIWar:
			{
				if ( GlobalOffsetRemainingTime > 0f )
				{
					GlobalOffsetRemainingTime -= World.Instance.GetGameDeltaTime( false );
				}
				else
				{
					// Water and AIWar drift on both axes, with Y targets drawn between -6 and 6
					// and X targets between -4 and 4 as PermanentRandom returns them.
					if ( TargetGlobalYOffset > GlobalYOffset )
						GlobalYOffset++;
					else
						GlobalYOffset--;
					
					if ( GlobalYOffset == TargetGlobalYOffset )
						TargetGlobalYOffset = Configuration.PermanentRandom.Next( -6, 6 );
					
					if ( TargetGlobalXOffset > GlobalXOffset )
						GlobalXOffset++;
					else
						GlobalXOffset--;
					
					if ( GlobalXOffset == TargetGlobalXOffset )
						TargetGlobalXOffset = Configuration.PermanentRandom.Next( -4, 4 );
					
					GlobalOffsetRemainingTime = Configuration.PermanentRandom.NextFloat(0.6f, 5f);
				}
				switch ( Direction )
				{
					case PrecipitationDirection.Left:
					{
						// Here the X drift is folded into the speed itself, so -10 with a drift of
						// 3 moves by -7. The Y calls pass a speed of 0, which applies
						// GlobalYOffset without the sign filter and without wrapping.
						AddToLocation(ref Layer1X, -10 + GlobalXOffset, 0);
				        AddToLocation(ref Layer1Y, 0, GlobalYOffset);
				        AddToLocation(ref Layer2X, -6 + GlobalXOffset, 0);
				        AddToLocation(ref Layer2Y, 0, GlobalYOffset);
						return ;
					}
					case PrecipitationDirection.Right:
					{
						AddToLocation(ref Layer1X, 10 + GlobalXOffset, 0);
				        AddToLocation(ref Layer1Y, 0, GlobalYOffset);
				        AddToLocation(ref Layer2X, 6 + GlobalXOffset, 0);
				        AddToLocation(ref Layer2Y, 0, GlobalYOffset);
						return ;
					}
				}

				break;
			}
		}
	}

	public void AddToLocation(ref int Value, int ToAdd, int OffstToAdd )
	{
		// Drift that opposes the base speed is dropped, so drift can only add speed in the
		// direction of travel. With ToAdd at 0, the drift is kept in either sign.
		if ( ToAdd > 0 && OffstToAdd < 0 )
			OffstToAdd = 0;
		else if ( ToAdd < 0 && OffstToAdd > 0 )
			OffstToAdd = 0;
		
		Value = Value + ( ToAdd + OffstToAdd );

		// The offset wraps into the tile: 510 + 6 is 516, which becomes 4, and going the other way
		// -3 becomes 509. Values end between 0 and 512 inclusive, and with ToAdd at 0 no wrap
		// happens.
		if ( ToAdd > 0 )
		{
			while ( Value > TILE_SIZE )
			{
				Value = Value - TILE_SIZE;
			}
		}
		else if ( ToAdd < 0 )
		{
			while ( Value < 0 )
			{
				Value = TILE_SIZE + Value;
			}
		}
	}

	public void Render(UnityRenderer R, Color Diffuse)
	{
		// Each layer is drawn at the screen origin at 1536 by 1024, with its offset passed as the
		// UV position, so moving the offset shifts the sampled texture rather than the draw
		// position.
		if ( Layer1Image != null )
			R.DrawImage( Layer1Image, 0, 0, Diffuse, AreLayersAdditive ? ShaderType.Additive : ShaderType.Normal, 0, 0, false, false, Layer1X, Layer1Y, DRAW_WIDTH, DRAW_HEIGHT, true, UVUseType.Basic, DrawFrom.UpperLeftScreen, DrawLayer.CutsceneGraphicsUnsorted );
		
		if ( Layer2Image != null )
			R.DrawImage( Layer2Image, 0, 0, Diffuse, AreLayersAdditive ? ShaderType.Additive : ShaderType.Normal, 0, 0, false, false, Layer2X, Layer2Y, DRAW_WIDTH, DRAW_HEIGHT, true, UVUseType.Basic, DrawFrom.UpperLeftScreen, DrawLayer.CutsceneGraphicsUnsorted );
		
		if ( Layer3Image != null )
			R.DrawImage( Layer3Image, 0, 0, Diffuse, AreLayersAdditive ? ShaderType.Additive : ShaderType.Normal, 0, 0, false, false, Layer3X, Layer3Y, DRAW_WIDTH, DRAW_HEIGHT, true, UVUseType.Basic, DrawFrom.UpperLeftScreen, DrawLayer.CutsceneGraphicsUnsorted );
	}
}
