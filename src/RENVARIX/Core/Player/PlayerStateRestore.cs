/*
 * Records whether voice and background music were on, silences both, and later turns back on only
 * what had been on; SavePlayerState must run before LoadPlayerState, since without it both flags
 * stay false and nothing is restored.
 */
namespace RENVARIX.Core.Player
{
    using Assets.Script;

    // 保存Music State 
    public class PlayerStateRestore
    {
        bool bgmOn = false;
        bool voiceOn = false;

        
        public void SavePlayerState()
        {
            this.voiceOn = SoundManager.IsVoicePlaying;
            this.bgmOn = SoundManager.IsBgmOn;
            if(voiceOn)
            {
                SoundManager.PauseVoice();

            }

            if(bgmOn == true) // Nếu đang ON
            {
                SoundManager.IsBgmOn = false;
            }
        }

        public void LoadPlayerState()
        {
            // Restore Music
            if(voiceOn)
            {
                SoundManager.ResumeVoice();
            }
            if(bgmOn)
            {
                SoundManager.IsBgmOn = true;
            }
        }
    }
}
