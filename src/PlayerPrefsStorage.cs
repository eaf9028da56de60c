using UnityEngine;

namespace Connect2048.Src
{
    /// <summary>
    /// IStorage kept in Unity's PlayerPrefs.
    /// </summary>
    public class PlayerPrefsStorage : IStorage
    {
        public int Highscore
        {
            get => PlayerPrefs.GetInt("Highscore");
            set => PlayerPrefs.SetInt("Highscore", value);
        }
    }
}
