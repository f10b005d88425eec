/*
 * Static helpers for extra mode, level progress, name comparison and three-star level times. Extra
 * mode is a global logic variable holding 1 or 0, and progress is read from user profile booleans
 * keyed as "<gameplay mode>_COMPLETED_LEVEL_" plus "EXTRA_" for extra levels and the level number.
 */
using ni.ee.components;
using ni.game.logic.features;
using ni.game.states;
using ni.worldmap;
using UnityEngine;
using ni.serialization;
using ni.utils.calc;
using ni.game.based;

#region

using GameObject = UnityEngine.GameObject;
using ni.utils.str;

#endregion

namespace ni.game.logic
{
    public static class LogicHelper
    {
        static readonly utils.str.Str strExtraModeFlag = utils.str.Str.create("extraModeFlag");
        
        public static void setExtraMode(bool mode)
        {
            Core.globalLogicManager.setVariableValue(strExtraModeFlag, mode ? 1 : 0);
        }
        
        /// <summary>
        /// Extra mode requires the collector's edition and either debug plus cheat mode or
        /// completion of the last standard level, whose number is SystemConstants.LevelsNumber.
        /// </summary>
        public static bool isExtraModeAvailable()
        {
            return SystemConstants.CollectorsEdition && 
                   ((SystemConstants.DebugMode && SystemConstants.CheatMode) || Core.userProfile.getBool(Core.getCurrentGameplayMode() + "_COMPLETED_LEVEL_" + SystemConstants.LevelsNumber));
        }

        /// <summary>
        /// Reads the flag back through its string form so any stored number type works; a missing
        /// variable or any zero value means false.
        /// </summary>
        public static bool isExtraMode()
        {
            bool res = false;
            if (Core.globalLogicManager.getVariableValue(strExtraModeFlag) != null)
            {
                int value = 0;
                utils.math.NIMathUtils.TryParse(Core.globalLogicManager.getVariableValue(strExtraModeFlag).ToString(), out value);
                res = value != 0;
            }
            return res;
        }

        /// <summary>
        /// Scans extra levels from 1 and returns the first not marked completed: with levels 1 and
        /// 2 done it returns 3. The scan stops at 1000.
        /// </summary>
        public static int getFirstNotPassedExtraLevel()
        {
            int firstNotPassedExtraLevel = 1;
            while (firstNotPassedExtraLevel < 1000)
            {
                if (! Core.userProfile.getBool(Core.getCurrentGameplayMode() + "_COMPLETED_LEVEL_EXTRA_" + firstNotPassedExtraLevel))
                {
                    break;
                }
                firstNotPassedExtraLevel++;
            }
            return firstNotPassedExtraLevel;
        }
        
        public static int getFirstNotPassedStandardLevel()
        {
            int firstNotPassedStandardLevel = 1;
            while (firstNotPassedStandardLevel < 1000)
            {                    
                if (! Core.userProfile.getBool(Core.getCurrentGameplayMode() + "_COMPLETED_LEVEL_" + firstNotPassedStandardLevel))
                {
                    break;
                }
                firstNotPassedStandardLevel++;                   
            }
            return firstNotPassedStandardLevel;
        }
        
        /// <summary>
        /// Same scan as the two methods above, using extra or standard keys according to the
        /// current extra mode.
        /// </summary>
        public static int getFirstNotPassedLevel()
        {
            int firstNotPassedStandardLevel = 1;
            while (firstNotPassedStandardLevel < 1000)
            {                    
                if (! Core.userProfile.getBool(Core.getCurrentGameplayMode() + "_COMPLETED_LEVEL_" + (isExtraMode() ? "EXTRA_" : "") + firstNotPassedStandardLevel))
                {
                    break;
                }
                firstNotPassedStandardLevel++;                   
            }
            return firstNotPassedStandardLevel;
        }
        
        /// <summary>
        /// Counts completed levels among 1 to the mode's level count, so gaps are allowed: levels 1
        /// and 3 done out of 5 give 2.
        /// </summary>
        public static int getPassedLevelsCount()
        {
            int levelsNumber = (isExtraMode()) ? SystemConstants.ExtraLevelsNumber : SystemConstants.LevelsNumber;
            int passedLevelsCount = 0;

            for (int i = 1; i < levelsNumber + 1; i++)
            {
                if (Core.userProfile.getBool(Core.getCurrentGameplayMode() + "_COMPLETED_LEVEL_" + (isExtraMode() ? "EXTRA_" : "") + i))
                {
                    passedLevelsCount++;
                }
            }

            return passedLevelsCount;
        }
       
        /// <summary>
        /// True when the names match ignoring case, or when one side equals the other uppercased
        /// and wrapped in percent signs, e.g. "lamp" and "%LAMP%".
        /// </summary>
        public static bool isEqualNames(string str1, string str2)
        {
            return str1.ToUpper() == str2.ToUpper() ||
                   "%" + str1.ToUpper() + "%" == str2 ||
                   str1 == "%" + str2.ToUpper() + "%";
        }
        
        /// <summary>
        /// Extra mode and the absence of a loaded level both make everything available; otherwise
        /// the current level number must reach availableFromLevel.
        /// </summary>
        public static bool isAvailableAtCurrentLevel(int availableFromLevel)
        {
            if (isExtraMode())
            {
                return true;
            }
            LevelObject levelObject = LevelObject.getLevelObject();
            if (levelObject == null)
            {
                return true;
            }
            return levelObject.getLevelNum() >= availableFromLevel;
        }
        
        /// <summary>
        /// Loads the level's JSON file, with the number padded to three digits (level 7 reads
        /// "Data/Levels/level007", extra "Data/LevelsExtra/levelExtra007"), and returns its
        /// "3stars.level.time" property scaled by ThreeStarsLevelTimeMul and truncated to int.
        /// Returns 0 when the properties object or the variable is missing.
        /// </summary>
        public static int getLevel3StarsTime(int levelNum, bool isExtraLevel = false)
        {
            int res = 0;
            utils.str.Str levelFullName;
            if (isExtraLevel)
            {
                levelFullName = utils.str.Str.create("Data/LevelsExtra/levelExtra" + levelNum.ToString("D3"));
            }
            else
            {
                levelFullName = utils.str.Str.create("Data/Levels/level" + levelNum.ToString("D3"));
            }
            
            JsonSerializer jsonLevel = JsonSerializer.createFromTextFile(levelFullName, true);
            JsonSerializer jsonProps = jsonLevel.getObject("properties");
            if (! (jsonProps is null))
            {
                VariablesList variablesList = new VariablesList();
                variablesList.unSerialize(jsonProps);
                System.IComparable timeObj = variablesList.getVariableValue("3stars.level.time");
                if (! (timeObj is null))
                {
                    res = (int) (utils.math.TypeConvert.asInt(timeObj) * SystemConstants.ThreeStarsLevelTimeMul);
                }
            }
            
            return res;
        }
	}
}
