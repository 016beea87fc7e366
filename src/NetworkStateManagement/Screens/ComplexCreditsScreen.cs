/* ComplexCreditsScreen.cs
 *
 * A cinematic display at the end of single player mode. Credit names are scattered over the screen,
 * and when the ship reaches one, its letters join the flock.
 */

using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using NetworkStateManagement.Particles3D;

namespace NetworkStateManagement.Screens
{
	class ComplexCreditsScreen : GameScreen
	{
		private global::Influence.Flock flock;
		private BoidParticleManager trails;
		private global::Influence.ParticleManager rings;
		private Influence.GameSettings settings;
		private global::Influence.BackgroundParticleManager background;
		private Viewport full;
		private Texture2D frame;

		/// <summary>
		/// Stays 1 until a boid first leaves the game viewport. It is then set to 0.9 and
		/// multiplied by 0.9 each update. While it is below 1, trails update in the full-display
		/// viewport and the frame overlay fades.
		/// </summary>
		private float bgFade;
		private int lastScroll;
		private float targetZoom;
		private global::Influence.Boid target;

		/// <summary>
		/// Sum of every ShiftWorld offset. Boid positions include it, so trails are generated with
		/// it subtracted and drawn with the view translated by it.
		/// </summary>
		private Vector2 totalShift;

		private List<string> names = new List<string>(new string[] { "Alex Morgan", "Jamie Rivera", "Sam Keller", "Robin Hale", "Lee Park", "Casey Dunn" });
		private List<string> titles = new List<string>(new string[] { "Studio Lead", "X Designer", "Lead Programmer", "Lead Artist", "Artist", "Artist" });

		private int activeLetters;
		/// <summary>
		/// Entry i is the letter carried by boid i + 1, because boid 0 is the ship added in
		/// LoadContent.
		/// </summary>
		private string[] releasedLetters;

		/// <summary>
		/// Parallel to names and titles; an entry is removed from all three at the same index.
		/// </summary>
		private List<Vector2> locations;


		public global::Influence.Flock Flock { get { return flock; } }

		public int MaxFlockSize { get { return releasedLetters.Length; } }
		public Vector2 Offset { get { Viewport v = ScreenManager.GraphicsDevice.Viewport; return new Vector2(v.X, ScreenManager.GraphicsDevice.Viewport.Y); } }

		public ComplexCreditsScreen()
		{
			string fullName = "";

			foreach (string name in names)
			{
				fullName += name;
			}

			fullName.Replace(" ", "");

			releasedLetters = new string[fullName.Length];

			activeLetters = 0;

			settings = new Influence.GameSettings(false);

			settings.teamShips[0] = FCOptions.PlayerShip;
			settings.teamColors[0] = FCOptions.PlayerColor;
			settings.SeparateColors();
			settings.teamInsignia[0] = FCOptions.PlayerInsignia;

			rings = new global::Influence.ParticleManager();

			locations = new List<Vector2>();

			bgFade = 1.0f;
		}

		public override void LoadContent()
		{
			settings.WorldSize = new Vector2(ScreenManager.GraphicsDevice.DisplayMode.Width, ScreenManager.GraphicsDevice.DisplayMode.Height);

			settings.Set3DCamera();

			flock = new global::Influence.Flock(false, settings, global::Influence.Util.random.Next());

			full = new Viewport();
			full.Width = ScreenManager.GraphicsDevice.DisplayMode.Width;
			full.Height = ScreenManager.GraphicsDevice.DisplayMode.Height;

			trails = new BoidParticleManager(settings, ScreenManager.Game);

			// Adds the single team-0 ship boid at the centre of the world.
			this.flock.AddColoredBoids(1, 0, -1, settings.WorldSize / 2, rings);

			frame = this.ScreenManager.Game.Content.Load<Texture2D>(FCOptions.DarkBG ? "fullScreenB" : "fullScreen");
			background = BackgroundScreen.background;

			for (int i = 0; i != this.names.Count; i++)
			{
				locations.Add(GetAvailableLocation());
			}

			// Locations are picked in viewport-local coordinates and moved by the viewport origin
			// so they can be compared with boid world positions.
			for (int i = 0; i != this.locations.Count; i++)
				this.locations[i] += new Vector2(ScreenManager.GraphicsDevice.Viewport.X, ScreenManager.GraphicsDevice.Viewport.Y);

			base.LoadContent();
		}

		/// <summary>
		/// Rejection sampling: X in 100..965 and Y in 50..549, retried while the point is within
		/// 100 units (squared distance 10000) of any earlier location.
		/// </summary>
		private Vector2 GetAvailableLocation()
		{
			bool avail = false;
			Vector2 res = new Vector2(100 + global::Influence.Util.random.Next(866), 50 + global::Influence.Util.random.Next(500));
			while (!avail)
			{
				avail = true;
				res = new Vector2(100 + global::Influence.Util.random.Next(866), 50 + global::Influence.Util.random.Next(500));

				foreach (Vector2 v in this.locations)
				{
					if ((res - v).LengthSquared() < 10000)
					{
						avail = false;
					}
				}
			}

			return res;
		}

		public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
		{
			Viewport v = ScreenManager.GraphicsDevice.Viewport;

			// While the fade runs, the full-display viewport is active for the flock, trail and
			// background updates; the game viewport is restored at the end of this block.
			if (bgFade < 1.0)
				ScreenManager.GraphicsDevice.Viewport = full;

			float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;

			flock.Update(elapsed, rings);

			// Trails are emitted from positions with the accumulated world shift undone, and the
			// shift is then put back; Draw adds it again through the view.
			ShiftBoids(- totalShift);

			flock.DrawTrails(trails);

			ShiftBoids(totalShift);

			rings.Update(elapsed);

			trails.Update(gameTime);

			background.Update(elapsed, settings);

			if (bgFade < 1.0)
				ScreenManager.GraphicsDevice.Viewport = v;

			List<global::Influence.BoidInfo> boidInfo = flock.GetBoidInfo();

			foreach(global::Influence.BoidInfo bi in boidInfo)
			{
				// Walks backwards so RemoveAt does not skip entries. A boid within 10 units
				// (squared 100) of a name captures it.
				for (int j = locations.Count - 1; j >= 0; j--)
				{
					if ((bi.Position - locations[j]).LengthSquared() < 100)
					{
						for (int k = 0; k != names[j].Length; k++)
						{
							if (names[j][k] != ' ')
							{
								this.releasedLetters[activeLetters] = names[j][k].ToString();
								activeLetters++;
								// Each non-space letter gets its own slot: the name's centre minus
								// half its width, plus k × width / length, half a line up. For a
								// 10-letter name 200 px wide, k = 0 sits at −100 and k = 5 at 0.
								flock.AddColoredBoids(1, 0, -1, locations[j] + new Vector2(-ScreenManager.Font.MeasureString(names[j]).X / 2 + k * ScreenManager.Font.MeasureString(names[j]).X / names[j].Length, -ScreenManager.Font.LineSpacing/2), rings);
							}
						}
						names.RemoveAt(j);
						locations.RemoveAt(j);
						titles.RemoveAt(j);
					}
				}

				// The first time any boid leaves the viewport, the fade starts and the background
				// is shifted by the viewport origin.
				if (bgFade > 0.9f)
				{
					if (bi.Position.X < v.X || bi.Position.X > v.X + v.Width || bi.Position.Y < v.Y || bi.Position.Y > v.Y + v.Height)
					{
						bgFade = 0.9f;

						background.Shift(new Vector2(v.X, v.Y));
					}
				}


				// Once every name is collected, a boid past half the margin around the viewport
				// pulls the whole world back. With v.X = 200 and width 1520, X must stay within
				// 100..1820, so a boid at 50 gives shift.X = 50.
				if (locations.Count <= 0)
				{
					// end of credits

					Vector2 shift = Vector2.Zero;

					if (bi.Position.X < v.X / 2)
					{
						shift.X = v.X / 2 - bi.Position.X;
					}

					if (bi.Position.X > v.X * 1.5f + v.Width)
					{
						shift.X = v.X * 1.5f + v.Width - bi.Position.X;
					}

					if (bi.Position.Y < v.Y / 2)
					{
						shift.Y = v.Y / 2 - bi.Position.Y;
					}

					if (bi.Position.Y > v.Y * 1.5f + v.Height)
					{
						shift.Y = v.Y * 1.5f + v.Height - bi.Position.Y;
					}

					if (shift != Vector2.Zero)
					{
						ShiftWorld(shift);
					}
				}
			}

			if (bgFade < 1.0f)
				bgFade *= 0.9f;

			base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
		}

		/// <summary>
		/// Clamps the camera to 0..WorldSize − ScreenSize. It then places the 3D eye at the screen
		/// centre at Z = −1000 / Zoom, so zooming in moves the eye closer, looking along +Z with
		/// Down as up.
		/// </summary>
		private void BoundCamera()
		{
			settings.CameraPosition.X = Math.Max(settings.CameraPosition.X, 0.0f);
			settings.CameraPosition.Y = Math.Max(settings.CameraPosition.Y, 0.0f);
			settings.CameraPosition.X = Math.Min(settings.CameraPosition.X, settings.WorldSize.X - settings.ScreenSize.X);
			settings.CameraPosition.Y = Math.Min(settings.CameraPosition.Y, settings.WorldSize.Y - settings.ScreenSize.Y);

			settings.Camera = new Vector3(settings.CameraPosition.X + settings.ScreenSize.X / 2.0f, settings.CameraPosition.Y + settings.ScreenSize.Y / 2.0f, -1000.0f / settings.Zoom);

			settings.view = Matrix.CreateLookAt(settings.Camera, settings.Camera + Vector3.UnitZ * 10, Vector3.Down);
		}

		private void ShiftWorld(Vector2 shift)
		{
			background.Shift(shift);
			ShiftBoids(shift);

			totalShift += shift;
		}

		private void ShiftBoids(Vector2 shift)
		{
			for (int i = 0; i != flock.GetBoidInfo().Count; i++)
			{
				global::Influence.BoidInfo bi = flock.GetBoidInfo(i);
				bi.Position = bi.Position + shift;
				flock.SetBoidInfo(i, bi, null);
			}
		}

		public override void HandleInput(InputState input)
		{
			PlayerIndex playerIndex;

			if (input.IsMenuCancel(null, out playerIndex))
			{
				ExitScreen();
			}

			settings.SetTarget(0, new Vector2(input.CurrentMouseState.X + ScreenManager.GraphicsDevice.Viewport.X, input.CurrentMouseState.Y + ScreenManager.GraphicsDevice.Viewport.Y));

			Vector2 mousePos = new Vector2(input.CurrentMouseState.X, input.CurrentMouseState.Y);
			int scroll = input.CurrentMouseState.ScrollWheelValue;
			float zoom = settings.Zoom;

			// Any change of the wheel value moves the target by one step, whatever its size. Zoom
			// then eases 10% toward it per call: target 2 from 1 gives 1.1, then 1.19. Values
			// below 1.001 snap to 1.
			if (scroll > lastScroll)
			{
				targetZoom += 1.0f;
			}
			else if (scroll < lastScroll)
			{
				targetZoom -= 1.0f;
			}

			targetZoom = Math.Min(10.0f, Math.Max(1.0f, targetZoom));

			settings.Zoom = 0.9f * settings.Zoom + 0.1f * targetZoom;

			if (settings.Zoom < 1.001)
			{
				settings.Zoom = 1.0f;
			}

			lastScroll = scroll;

			if (zoom != settings.Zoom)
			{
				// Keeps the world point under the mouse fixed. With the mouse at 400, zoom going
				// from 1 to 1.1 and the camera at 0, the camera moves to 400 − 363.6 = 36.4.
				settings.CameraPosition = (mousePos / zoom) + settings.CameraPosition - (mousePos / settings.Zoom);

				BoundCamera();
			}

			// When zoomed in, the camera follows the active team's biggest friendly flock. It
			// switches when a bigger one appears or the target changes team, and it eases 5% per
			// call toward centring it.
			if (settings.Zoom > 1.0f)
			{
				if (target == null)
				{
					target = flock.GetBiggestFriendlyFlockOfTeam(settings.ActiveTeam);
				}
				else
				{
					global::Influence.Boid b = flock.GetBiggestFriendlyFlockOfTeam(settings.ActiveTeam);
					if (b != null && (target.Team != settings.ActiveTeam || b.FriendlyFlockSize > target.FriendlyFlockSize))
					{
						target = b;
					}
				}

				if (target != null)
				{
					settings.CameraPosition = 0.95f * settings.CameraPosition + 0.05f * (target.Position - settings.ScreenSize / 2.0f);
				}

				BoundCamera();
			}


			base.HandleInput(input);
		}

		public override void Draw(GameTime gameTime)
		{
			Viewport v = ScreenManager.GraphicsDevice.Viewport;

			// The whole display is cleared. The background is drawn in the game viewport until the
			// fade starts, and the rest is drawn in the full viewport.
			ScreenManager.GraphicsDevice.Viewport = full;
			ScreenManager.GraphicsDevice.Clear(ScreenManager.BGColor);

			if (bgFade > 0.9f)
				ScreenManager.GraphicsDevice.Viewport = v;

			ScreenManager.SpriteBatch.Begin();

			background.Draw(ScreenManager.SpriteBatch);

			if (bgFade > 0.9f)
			{
				ScreenManager.SpriteBatch.End();

				ScreenManager.GraphicsDevice.Viewport = full;
				ScreenManager.SpriteBatch.Begin();
			}

			rings.Draw(ScreenManager.SpriteBatch);

			ScreenManager.SpriteBatch.End();

			Vector3 viewShift = new Vector3(totalShift, 0);
			// Subtracting (−sx, sy) adds the shift expressed in view axes, because this view's Y
			// runs opposite to world Y. Trails built at unshifted positions therefore appear
			// shifted, and the translation is undone right after the draw.
			viewShift.X = -viewShift.X;


			settings.view.Translation -= viewShift;

			trails.Draw(gameTime);

			settings.view.Translation += viewShift;

			ScreenManager.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
			ScreenManager.GraphicsDevice.BlendState = BlendState.AlphaBlend;

			// Once letters are released, only the ship boid is drawn as a model; the other boids
			// appear as the letters drawn below.
			if (activeLetters == 0)
			{
				flock.Draw(ScreenManager.SpriteBatch);
			}
			else
			{
				flock.GetBoids()[0].Draw(ScreenManager.SpriteBatch);
			}

			ScreenManager.SpriteBatch.Begin();

			Color c = (FCOptions.DarkBG ? Color.White : Color.Black) * (TransitionAlpha / 255f);

			for (int i = 0; i != names.Count; i++)
			{
				// Screen position is (world − camera) × zoom. The name sits half a line above its
				// location and the title half a line below.
				DrawCenteredText(ScreenManager.SpriteBatch, ScreenManager.Font, names[i], (locations[i] - new Vector2(0, ScreenManager.Font.LineSpacing/2) - settings.CameraPosition) * settings.Zoom, c, settings.Zoom);
				DrawCenteredText(ScreenManager.SpriteBatch, ScreenManager.Font, titles[i], (locations[i] + new Vector2(0, ScreenManager.Font.LineSpacing/2) - settings.CameraPosition) * settings.Zoom, FCOptions.PlayerColor * (TransitionAlpha / 255f), settings.Zoom);
			}

			List<global::Influence.BoidInfo> boidInfo = flock.GetBoidInfo();

			for (int i = 0; i != activeLetters; i++)
			{
				DrawCenteredText(ScreenManager.SpriteBatch, ScreenManager.TitleFont, releasedLetters[i], (boidInfo[i+1].Position - settings.CameraPosition) * settings.Zoom, c, settings.Zoom / 2);
			}

			// The 1920×1200 frame is centred on the display, and its opacity follows the fade and
			// the screen transition.
			ScreenManager.SpriteBatch.Draw(frame, new Vector2((full.Width - 1920), (full.Height - 1200)) / 2, FCOptions.PlayerColor * (bgFade * (1.0f - TransitionPosition)));

			ScreenManager.SpriteBatch.End();

			ScreenManager.GraphicsDevice.Viewport = v;
		}

		/// <summary>
		/// Sets the origin at half the measured size so the text is centred on v; a null string
		/// draws nothing.
		/// </summary>
		public static void DrawCenteredText(SpriteBatch spriteBatch, SpriteFont spriteFont, string s, Vector2 v, Color c, float scale)
		{
			if (s == null)
				return;

			Vector2 origin = spriteFont.MeasureString(s);

			spriteBatch.DrawString(spriteFont, s, v, c, 0, origin / 2, scale, SpriteEffects.None, 0);
		}
	}
}
