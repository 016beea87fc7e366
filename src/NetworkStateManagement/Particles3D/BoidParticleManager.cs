/*
 * Keeps trail particle systems in four lists indexed by speed, so speed must be 0 to 3.
 * AddParticle picks the colours and walks the list for that speed, appending and initializing a
 * new system when every existing one refuses the particle, so lists only grow. Update and Draw
 * visit every created system, and Draw first pushes the shared settings' current view and
 * projection into each one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;


namespace NetworkStateManagement.Particles3D
{
    class BoidParticleManager
    {
		private List<TrailParticleSystem>[] _systems;

		private Influence.GameSettings _settings;
		private Game _game;


        public BoidParticleManager(Influence.GameSettings settings, Game game)
        {
			_settings = settings;
			_game = game;

			// Holds one slot per speed; each list is created only when the first particle of that
			// speed arrives.
			_systems = new List<TrailParticleSystem>[4];
        }

		~BoidParticleManager()
		{
			for (int i = 0; i < 4; i++)
			{
				if (_systems[i] != null)
				{
					foreach (TrailParticleSystem tps in _systems[i])
					{
						tps.Dispose();
					}
					_systems[i].Clear();
				}
			}
		}

		public void AddParticle(Vector3 position, int team, int speed, float rotation, int firstOvertakeTeam, float firstOvertakePct, int secondOvertakeTeam, float secondOvertakePct)
		{
			if (_systems[speed] == null)
			{
				_systems[speed] = new List<TrailParticleSystem>();
			}

			Color color;

			// A negative team index means no team and uses the flock base colour; the two overtake
			// teams follow the same rule.
			if (team < 0)
			{
				color = global::Influence.Flock.baseColor;
			}
			else
			{
				color = _settings.teamColors[team];
			}

			int index = -1;

			bool added;

			// The loop ends only when some system's AddParticle returns true. Reaching index ==
			// Count means every existing system refused, so a fresh one is appended and
			// initialized before it is tried.
			do
			{
				index++;

				if (index == _systems[speed].Count)
				{
					_systems[speed].Add(new TrailParticleSystem(speed, _settings, _game, _game.Content));

					_systems[speed][index].Initialize();
				}

				TrailParticleSystem system = _systems[speed][index];

				Color secondColor = (firstOvertakeTeam < 0 ? global::Influence.Flock.baseColor : _settings.teamColors[firstOvertakeTeam]);
				Color thirdColor = (secondOvertakeTeam < 0 ? global::Influence.Flock.baseColor : _settings.teamColors[secondOvertakeTeam]);

				// Rotation is passed negated.
				added = system.AddParticle(position, -rotation, color, secondColor, firstOvertakePct, thirdColor, secondOvertakePct);

			} while (!added);
		}

        public void Update(GameTime gameTime)
        {
            for (int i = 0; i < 4; i++)
			{
				if (_systems[i] != null)
				{
					foreach (TrailParticleSystem tps in _systems[i])
					{
						tps.Update(gameTime);
					}
				}
			}
        }

        public void Draw(GameTime gameTime)
        {
			for (int i = 0; i < 4; i++)
			{
				if (_systems[i] != null)
				{
					foreach (TrailParticleSystem tps in _systems[i])
					{
						// The camera is set every frame, so any temporary change the caller makes
						// to settings.view, such as a translation, reaches the trails.
						tps.SetCamera(_settings.view, _settings.projection);

						tps.Draw(gameTime);
					}
				}
			}
        }
    }
}
