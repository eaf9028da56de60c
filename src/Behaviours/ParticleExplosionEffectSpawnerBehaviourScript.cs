/*
 * Plays a pooled particle burst at a piece's position, in the piece's colour, each time the level
 * manager reports that a play started. Pieces valued above 32 get a larger, longer burst.
 */
using System.Collections.Generic;
using System.Linq;
using Connect2048.Src;
using UnityEngine;

namespace Connect2048.Behaviours
{
    public class ParticleExplosionEffectSpawnerBehaviourScript : MonoBehaviour
    {
        [SerializeField] private ParticleSystem particlePrefab;

        private List<ParticleSystem> pool = new List<ParticleSystem>();

        private void Awake()
        {
            WhenAwake();
        }

        private void SpawnParticle(Vector3 position, Color color, bool isSpecial = false)
        {
            // A system that has stopped playing is free to reuse; a new one is created and added
            // to the pool only when every pooled system is busy.
            var particle = pool.FirstOrDefault(l => l.isPlaying == false) ?? CreateNewParticle(position, pool);
            var main = particle.main;
            particle.transform.position = position;

            main.startColor = color;
            
            if (!isSpecial)
            {
                main.startLifetime = 0.5f;
                main.maxParticles = 10;
            }
            else
            {
                main.startLifetime = 0.8f;
                main.maxParticles = 30;
            }

            particle.Play();
        }

        private ParticleSystem CreateNewParticle(Vector3 position, List<ParticleSystem> pool)
        {
            var particle = Instantiate(particlePrefab, position, Quaternion.identity);
            var main = particle.main;
            // Looping is turned off so each burst ends, which makes the system count as free for
            // the next spawn.
            main.loop = false;

            pool.Add(particle);

            return particle;
        }

        private void WhenAwake()
        {
            LevelManagerBehaviourScript.OnPlayStarted += OnPlayStartedHandler;
        }

        private void OnDestroy()
        {
            LevelManagerBehaviourScript.OnPlayStarted -= OnPlayStartedHandler;
        }

        private void OnPlayStartedHandler(ConnectionState state)
        {
            // A source piece of value 64 passes isSpecial true; one of value 32 does not.
            SpawnParticle(state.Source.Collider.transform.position, state.Source.Color, state.Source.Piece.Value > 32);
        }
    }
}
