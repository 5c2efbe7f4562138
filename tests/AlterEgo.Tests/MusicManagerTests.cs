/*
 * Checks BackgroundMusicManager's play, resume after a pause, and stop against MediaPlayer's
 * state, feeding Update hand-made game times.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace AlterEgo.Tests
{
    public class MusicManagerTests
    {
        [Fact]
        public void PlayStartsTheSongThePollResumesItAndStopStopsIt()
        {
            GameHost.Run(g =>
            {
                BackgroundMusicManager music = new BackgroundMusicManager(g);
                Song song = Song.FromUri("silence", new Uri("silence.ogg", UriKind.Relative));

                music.Play(song);
                Assert.Equal(MediaState.Playing, MediaPlayer.State);

                MediaPlayer.Pause();
                // Total 1 s, elapsed 0.5 s: after a pause the first such update leaves the song
                // paused and the second resumes it; IsGameMusicPlaying is still false then and
                // turns true after the update at total 2 s.
                music.Update(new GameTime(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(0.5)));
                Assert.Equal(MediaState.Paused, MediaPlayer.State);
                music.Update(new GameTime(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(0.5)));
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Assert.False(music.IsGameMusicPlaying);
                music.Update(new GameTime(TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(1)));
                Assert.True(music.IsGameMusicPlaying);

                music.Stop();
                Assert.Equal(MediaState.Stopped, MediaPlayer.State);
                song.Dispose();
            });
        }
    }
}
