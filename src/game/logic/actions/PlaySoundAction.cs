/*
 * Plays a sound for an entity when the action runs, either as a loop tracked on the entity's
 * blackboard or as a fixed number of one-shot plays. process hands the configured path, count, gap
 * and label to the static processAudioSource and completes at once. stopAudioSource stops a looped
 * sound started under a label. loadFromJson reads nothing beyond the base class, and
 * createInstance copies the five sound settings to the new instance.
 */
using ni.algo.collection;
using ni.audio;
using ni.ee;
using ni.ee.components;
using ni.game.logic.features;
using ni.serialization;
using ni.tween;
using ni.utils.math;
using UnityEngine;
using ni.events;
using ni.@async;
using ni.editors;
using ni.utils.str;
using ni.game.based;

namespace ni.game.logic.actions
{
    public class PlaySoundAction : ActionBase
    {

        public PlaySoundAction()
            : base()
        { }

        #region ActionBase implementation
        public override ActionBase createInstance()
        {
            return new PlaySoundAction()
            {
                mySoundPath = this.mySoundPath,
                mySoundLabel = this.mySoundLabel,
                mySoundDelayBetweenSounds = this.mySoundDelayBetweenSounds,
                mySoundCount = this.mySoundCount,
                mySoundDuringAction = this.mySoundDuringAction
            };
        }

        override public void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
        }

        override public void process(FeatureBase feature, ni.ee.Entity entity, VoidDelegate complete)
        {
            base.process(feature, entity, complete);

            processAudioSource(entity, mySoundPath, mySoundCount, mySoundDelayBetweenSounds, mySoundLabel);

            complete();
        }

        /// <summary>
        /// Destroys the AudioSource stored under soundLabel on the entity's blackboard, if there is
        /// one. The entity must have a BlackboardComponent.
        /// </summary>
        public static void stopAudioSource(Entity entity, ni.utils.str.Str soundLabel)
        {
            BlackboardComponent bla = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
            AudioSource audioSource = bla.myBlackboard[soundLabel] as AudioSource;
            if (audioSource != null)
            {
                ni.audio.AudioManager.destroySound(audioSource, 0.0f);
            }
        }

        public static void processAudioSource(Entity entity, string soundPath, int count,
                                              int delayBetweenSounds, ni.utils.str.Str soundLabel)
        {
            // A count of 0 or less means loop. Any source already stored under the label is
            // destroyed first, so repeated runs replace the loop rather than stacking it, and the
            // new source is stored for stopAudioSource.
            if (count <= 0)
            {
                BlackboardComponent bla = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
                AudioSource audioSource = bla.myBlackboard[soundLabel] as AudioSource;
                if (audioSource != null)
                {
                    ni.audio.AudioManager.destroySound(audioSource, 0.0f);
                }
                audioSource = Core.audioManager.playSoundPausable(soundPath, true, -1);
                if (audioSource == null)
                {
                    bla.myBlackboard.Remove(soundLabel); // Не получилось, удаляем значение
                }
                else
                {
                    bla.myBlackboard[soundLabel] = audioSource;
                }
            }
            else
            {
                // Positive count: the first play happens here, and for a count above one, a
                // repeating job plays the rest.
                AudioSource source = Core.audioManager.playSoundPausable(soundPath, false, 8);
                if (source == null)
                {
                    Debug.LogError("1 Cannot play: " + soundPath);
                }
                else
                {
                    if (source.clip == null)
                    {
                        Debug.LogError("2 Cannot play: " + soundPath);
                    }
                    else
                    {
                        float soundDuration = source.clip.length;
                        if (count > 1)
                        {
                            // The interval is the clip length in ms plus the gap, so a 1.5 s clip
                            // with a 500 ms gap repeats every 2000 ms. count - 1 is passed, so
                            // with a count of 3 the job covers the remaining two plays.
                            FunctionJob job = Core.jobProcessor.queueJob((int)(soundDuration * 1000.0f + delayBetweenSounds), delegate ()
                            {
                                Core.audioManager.playSound(soundPath, false, 8);
                            }, "soundRepeater", true, count - 1);
                            LevelObject lobj = LevelObject.getLevelObject();
                            // The repeating job is cancelled when the level object is destroyed,
                            // so it stops playing once the level goes away.
                            lobj.addDestroyHandler(delegate ()
                            {
                                Core.jobProcessor.cancelJob(job);
                            }, null);
                        }
                    }
                }
            }
        }
        #endregion ActionBase implementation
    }


}
