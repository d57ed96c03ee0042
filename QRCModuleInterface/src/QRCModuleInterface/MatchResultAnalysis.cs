/*
 * Compares a just-finished race's medal and result with the player's previous best to choose a
 * congratulation text key. The constructor also picks the next medal and its target from the medal
 * just won. SetCurrentBestResult must then supply the previous best before the comparison methods
 * run, or they compare against default values.
 */
using UnityEngine;

namespace QRCModuleInterface
{
    public class MatchResultAnalysis
    {
        protected bool[] reverseEvalutionLogic;

        public RewardMedals CurrentBestRewardMedal { get; protected set; }
        public float CurrentBestResult { get; protected set; }

        public RewardMedals LastRewardMedal { get; protected set; }
        public float LastResult { get; protected set; }
        
        //next medal to achieve
        public float NextTarget { get; protected set; }
        public RewardMedals NextRewardMedal { get; protected set; }
        
        /// <summary>
        /// From NONE, BRONZE or SILVER the next medal is one step up with its matching target; gold
        /// or any other medal gives NONE and a target of 0.
        /// </summary>
        public MatchResultAnalysis(RewardMedals medal, float result, bool[] sortReverse, float bronzeTarget, float silverTarget, float goldTarget)
        {
            LastRewardMedal = medal;
            LastResult = result;
            this.reverseEvalutionLogic = sortReverse;

            switch( medal)
            {
                case RewardMedals.NONE:
                    NextRewardMedal = RewardMedals.BRONZE;
                    NextTarget = bronzeTarget;
                break;
                case RewardMedals.BRONZE:
                    NextRewardMedal = RewardMedals.SILVER;
                NextTarget = silverTarget;
                break;
                case RewardMedals.SILVER:
                    NextRewardMedal = RewardMedals.GOLD;
                NextTarget = goldTarget;
                break;
                default:
                    NextRewardMedal = RewardMedals.NONE;
                NextTarget = 0 ;
                break;
            }
        }

        //needs to be called manually after construction to provide best previous values
        public void SetCurrentBestResult( RewardMedals bestMedal, float bestResult ) 
        {
            CurrentBestRewardMedal = bestMedal;
            CurrentBestResult = bestResult;
        }

        public bool CanBeBetter()
        {
            return CurrentBestRewardMedal != RewardMedals.GOLD;
        }
        
        public bool GotBetterMedal()
        {
            // Ranks medals by the enum's numeric order.
            return LastRewardMedal > CurrentBestRewardMedal;
        }

        public bool GotBetterResultWithinMedal()
        {
            // The index is the medal's value minus one, clamped into the array, so values 0 and 1
            // both read index 0 and the array must not be empty. Only equal medals compare: with
            // the flag false a lower result is better, with it true a higher one.
            int evaluationIndex = Mathf.Clamp((int)LastRewardMedal, 1, this.reverseEvalutionLogic.Length) - 1;
                return LastRewardMedal == CurrentBestRewardMedal ? (!this.reverseEvalutionLogic[evaluationIndex]  ? CurrentBestResult > LastResult : CurrentBestResult < LastResult)  : false;     
        }


        /// <summary>
        /// Checks run in order: a gold best gives a mastery key, then a better medal, then a better
        /// result within the same medal, else the fallback key.
        /// </summary>
        public string GetMatchMotiveTextLv()
        {
            if( !CanBeBetter())
            {
                return GotBetterResultWithinMedal() ? "LV_CONGRATS_MASTERY_GOT_BETTER" : "LV_CONGRATS_MASTERED_TRACK";

            }
            if (GotBetterMedal() )
            {
                return "LV_CONGRATS_BETTER_MEDAL";
            }
            if( GotBetterResultWithinMedal() )
            {
                return "LV_CONGRATS_BETTER_RACE_RESULT";
            }

            return "LV_CONGRATS_CAN_DO_BETTER";
        }
    }

}
