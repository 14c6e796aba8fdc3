/*
 * A ScriptableObject config asset, created from the editor's asset menu, that holds tunable
 * difficulty values. Each public property returns its serialized field, except ObstaclesGap, which
 * derives its value from JumpLength. GameMaster.Difficulty fetches this asset through
 * HApi.Utils.GetConfig each time it is read.
 */
using System;
using System.Collections.Generic;
using HFramework.Config;
using UnityEngine;

namespace H.Games.BendyRoad.Configs
{
    [CreateAssetMenu(fileName = "ZenBoxDifficultyConfig.asset", menuName = "Dorrania/ZenBox/DifficultyConfig")]
    public class DifficultyConfig : AbstractConfig
    {
        /// <summary>
        /// Nothing here enforces that obstacle types are unique, so one type may appear more than
        /// once with different prefabs.
        /// </summary>
        [SerializeField]
        private List<ObstaclesData> obstacleList = new List<ObstaclesData>();
        [SerializeField]
        private float minSpeed = 0.6f;
        [SerializeField]
        private float maxSpeed = 0.2f;
        [SerializeField]
        private int switchBackgroundStep = 10;
        [SerializeField]
        private int startupPlatformsCount = 10;
        [SerializeField]
        private float jumpLength;
        [SerializeField]
        private float speedUpFactor;
        [SerializeField]
        private float speedUpPowerupChance;
        [SerializeField]
        private float seedUpVelocityFactor;
        [SerializeField]
        private float gemChance = 10f;

        [SerializeField]
        private bool sounds;
        
        public float MinSpeed
        {
            get { return minSpeed; }
        }

        public float MaxSpeed
        {
            get { return maxSpeed; }
        }

        public int SwitchBackgroundStep
        {
            get { return switchBackgroundStep; }
        }

        public List<ObstaclesData> ObstacleList
        {
            get { return obstacleList; }
        }

        public int StartupPlatformsCount
        {
            get { return startupPlatformsCount; }
        }

        public float JumpLength
        {
            get { return jumpLength; }
        }

        public int ObstaclesGap
        {
            // The cast truncates toward zero and then adds one. For example, 2.7 gives 3 and 3.0
            // gives 4, so the gap always exceeds the jump length by up to one unit.
            get { return (int) JumpLength + 1; }
        }

        public float SpeedUpFactor
        {
            get { return speedUpFactor; }
        }

        public float SpeedUpPowerupChance
        {
            get { return speedUpPowerupChance; }
        }

        public float SeedUpVelocityFactor
        {
            get { return seedUpVelocityFactor; }
        }

        public float GemChance
        {
            get { return gemChance; }
        }

        public bool Sounds => sounds;
    }

    /// <summary>
    /// A serializable pair linking an obstacle type to the prefab spawned for it, edited inline in
    /// the config's list.
    /// </summary>
    [Serializable]
    public class ObstaclesData
    {
        public ObstacleType Type;
        public GameObject Prefab;
    }
}
