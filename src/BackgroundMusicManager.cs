/*
 * Plays one background song through the XNA MediaPlayer while leaving the user's own music alone.
 * Play stores the song and starts it only when the game has control of the player; otherwise it
 * raises PromptGameHasControl. Because changes of control raise no event, Update polls MediaPlayer
 * once per second and restarts, resumes or stops playback to match currentSong. The Activated
 * handler does the same check when the game returns to the foreground. A playback error clears
 * currentSong and raises PlaybackFailed, so the poll does not retry it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;

namespace AlterEgo
{
    public class BackgroundMusicManager : GameComponent//Класс для воспроизведения музыки
    {
        /// <summary>
        /// Промежуток времени, с которым мы вызываем Update чтобы проверить статус GameHasControl.
        /// Полезно, так как мы не можем слушать это событие.
        /// </summary>
        private const float PollDelay = 1f;
        /// <summary>
        /// Seconds since the last poll; it resets to zero each time it reaches PollDelay.
        /// </summary>
        private float gameHasControlTimer;
        private bool gameHasControl;

        public bool IsGameMusicPlaying
        {
            get;
            private set;
        }

        /// <summary>
        /// Song the game wants playing. Null means the game wants silence, which Update enforces
        /// while the game has control.
        /// </summary>
        private Song currentSong;

        public event EventHandler<EventArgs> PromptGameHasControl;
        public event EventHandler<EventArgs> PlaybackFailed;

        public BackgroundMusicManager(Game game)
            : base(game)
        {
            gameHasControl = MediaPlayer.GameHasControl;
            // Subscribed here so that control is read again as soon as the game is reactivated,
            // instead of waiting for the next poll.
            game.Activated += game_Activated;
        }

        private void game_Activated(object sender, EventArgs e)
        {
            gameHasControl = MediaPlayer.GameHasControl;
            if (gameHasControl && currentSong != null && MediaPlayer.State != MediaState.Playing)
            {
                PlaySongSafe();
            }
        }

        public void Play(Song song)
        {
            currentSong = song;
            if (gameHasControl)
            {
                PlaySongSafe();
            }
            else
            {
                // если сейчас проигрывается музыка пользователя, то вызовем событие PromptGameHasControl.
                // Подписчик может поймать это событие и отобразить диалог, предупредив об остановке
                // проигрывания текущей песни и запуске (например), оригинального саундтрека.

                var handler = PromptGameHasControl;
                // The handler is copied to a local first, so a subscriber removed between the null
                // check and the call cannot cause a null invocation.
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        public void Stop()
        {
            currentSong = null;
            // Without control, the user's music keeps playing here; once control returns, the poll
            // sees the null song and stops the player.
            if (gameHasControl)
            {
                MediaPlayer.Stop();
            }
        }

        public override void Update(GameTime gameTime)
        {
            // обновление GameHasControl
            gameHasControlTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (gameHasControlTimer >= PollDelay)
            {
                gameHasControlTimer = 0;
                gameHasControl = MediaPlayer.GameHasControl;
                MediaState state = MediaPlayer.State;
                Song activeSong = MediaPlayer.Queue.ActiveSong;

                if (gameHasControl)
                {
                    // если пользователь нажал PromptGameHasControl и приложение получило
                    // контроль над плейером или если мы были остановлены из-за перехода в другое
                    // приложение, то восстановим проигрывание музыки
                    if (currentSong != null)
                    {
                        if (state != MediaState.Playing)
                        {
                            // A paused currentSong is resumed from where it stopped rather than
                            // restarted from its beginning; any other paused track is replaced.
                            if (state == MediaState.Paused && activeSong == currentSong)
                            {
                                // Если проигрывание стоит на паузе, то возобновим (resume) музыку
                                ResumeSongSafe();
                            }
                            else
                            {
                                PlaySongSafe();
                            }
                        }
                    }
                    else
                    {
                        if (state != MediaState.Stopped)
                        {
                            MediaPlayer.Stop();
                        }
                    }
                }

                // True only when the player is playing and the game owns it, so the user's music
                // never counts as game music. The value is refreshed only on a poll.
                IsGameMusicPlaying = (state == MediaState.Playing && gameHasControl);
            }
        }

        private void PlaySongSafe()
        {
            if (currentSong == null)
                return;
            try
            {
                MediaPlayer.Play(currentSong);
                return;
            }
            catch (InvalidOperationException)
            {
                // песня проиграться не может
                currentSong = null;
                var handler = PlaybackFailed;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        private void ResumeSongSafe()
        {
            try
            {
                MediaPlayer.Resume();
                return;
            }
            catch (InvalidOperationException)
            {
                // Resume песня может не начаться
                currentSong = null;
                var handler = PlaybackFailed;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

    }
}
