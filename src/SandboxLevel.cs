/*
 * A level in which storms and rafts of newcomers arrive after random numbers of turns. Two float
 * countdowns are set in Awake. One is decreased by each GetStorm call and the other by each
 * PerformNewTurnEvent call. When a countdown reaches zero or less, a fresh random delay is added
 * to it. A raft turn blocks map input and moves a raft across the water. When the raft lands, its
 * villagers join the village, and only then is the turn finished. On each path,
 * FinishNewTurnProcess is called once per PerformNewTurnEvent.
 */
using Jalmeria.Map;
using Jalmeria.Storm;
using Jalmeria.Village;
using System.Collections.Generic;
using UnityEngine;
using Jalmeria.Map.Renderer;
using Jalmeria.Map.Animation;

namespace Jalmeria
{
    public class SandboxLevel : Level
    {
        [System.Serializable]
        public struct StormData
        {
            /// <summary>
            /// Each entry can be picked only on turns from minTurn to maxTurn, with both ends
            /// included.
            /// </summary>
            public AbstractStorm storm;
            public int minTurn;
            public int maxTurn;
        }

        public float minStormDelay;

        public float maxStormDelay;

        public float minRaftDelay;

        public float maxRaftDelay;

        public RaftRenderer raftRendererPrefab;

        public Vector2I raftStartPos;

        public Vector2I raftDestPos;

        public GameObject newcomersList;

        public StormData[] stormDatas;

        private float nextStormDistance;

        private float nextRaftDistance;

        /// <summary>
        /// Holds only the most recent raft, which OnRaftDestinationReached reads.
        /// </summary>
        RaftRenderer raftInstance;

        protected override void Awake()
        {
            base.Awake();
            nextStormDistance = 0;
            CalculateNextStormDistance();
            nextRaftDistance = 0;
            CalculateNextRaftDistance();
        }

        /// <summary>
        /// The storm is not chosen randomly, it is random but allowed to appear only in a specific turn range
        /// </summary>
        /// <returns></returns>
        public override AbstractStorm GetStorm()
        {
            // Example: a delay of 2.5 falls to 1.5, then 0.5, then -0.5. The third call therefore
            // picks a storm, and the next delay is added to -0.5, so the remainder carries over.
            nextStormDistance--;
            if (nextStormDistance <= 0)
            {
                CalculateNextStormDistance();
                List<AbstractStorm> possibleStorms = new List<AbstractStorm>();
                foreach (StormData s in stormDatas)
                {
                    if (turn >= s.minTurn && turn <= s.maxTurn)
                    {
                        possibleStorms.Add(s.storm);
                    }
                }
                // The countdown has already been reset by this point, so a due storm with no
                // eligible entry uses up that interval.
                if (possibleStorms.Count == 0)
                {
                    return null;
                }
                // The integer Random.Range excludes its upper bound, so every eligible storm is
                // equally likely.
                return possibleStorms[Random.Range(0, possibleStorms.Count)];
            }
            else
            {
                return null;
            }
        }

        public override void PerformNewTurnEvent()
        {
            nextRaftDistance--;
            // With no newcomers left, this countdown keeps falling below zero and every turn takes
            // the else branch.
            if(nextRaftDistance <= 0 && newcomersList.transform.childCount > 0)
            {
                CalculateNextRaftDistance();
                GenerateNewcomers();
            }
            else
            {
                // When there is no raft, the turn ends here. Otherwise it ends in
                // OnRaftDestinationReached.
                Village.Village.Instance.FinishNewTurnProcess();
            }
        }

        private void CalculateNextStormDistance()
        {
            // The float Random.Range includes both bounds. Adding to the counter rather than
            // assigning it keeps any negative remainder.
            nextStormDistance += Random.Range(minStormDelay, maxStormDelay);
        }

        private void CalculateNextRaftDistance()
        {
            nextRaftDistance += Random.Range(minRaftDelay, maxRaftDelay);
        }

        private void GenerateNewcomers()
        {
            InteractionManager.Instance.SetMapInteractionPermitted(false);
            // Random.Range(1, 3) gives 1 or 2, capped by the number of newcomers left, so the loop
            // below never draws from an empty list.
            int newcomerCount = Mathf.Min(newcomersList.transform.childCount, Random.Range(1, 3));
            raftInstance = Instantiate(raftRendererPrefab);
            raftInstance.villagers = new Villager[newcomerCount];
            for (int i = 0; i < newcomerCount; i++)
            {
                Villager newcomer = newcomersList.transform.GetChild(Random.Range(0, newcomersList.transform.childCount)).GetComponent<Villager>();
                // Reparenting removes the child from newcomersList, so the same villager cannot be
                // picked twice and childCount falls with each pick.
                newcomer.transform.SetParent(Village.Village.Instance.aliveVillagerList.transform, false);
                raftInstance.villagers[i] = newcomer;
            }
            raftInstance.GetComponent<MapEntity>().positionOnMap = raftStartPos;
            MovingOnWater movingOnWater = raftInstance.GetComponent<MovingOnWater>();
            movingOnWater.SetStartPos(raftStartPos);
            movingOnWater.destination = raftDestPos;
            movingOnWater.onDestinationReached.AddListener(OnRaftDestinationReached);
            MapEntity newRaft = raftInstance.GetComponent<MapEntity>();
            Village.Village.Instance.levelMap.AddEntity(newRaft, true);
            MainCamera.Instance.FollowedMapEntity = newRaft;
            // Map input stays off until OnRaftDestinationReached turns it back on.
            movingOnWater.Go();
        }

        public void OnRaftDestinationReached()
        {
            foreach (Villager v in raftInstance.villagers)
            {
                Village.Village.Instance.AddVillager(v);
            }
            // The raft's villagers are added to the village before the raft fades out. The camera
            // is released and map input is reopened before the turn finishes.
            MapUtility.RemoveMapEntityWithFadeOut(raftInstance.GetComponent<MapEntity>(), Village.Village.Instance.levelMap, true, MapEntityRenderer.DEFAULT_FADE_DURATION);
            MainCamera.Instance.FollowedMapEntity = null;
            InteractionManager.Instance.SetMapInteractionPermitted(true);
            Village.Village.Instance.FinishNewTurnProcess();
        }
    }
}
