  /*
   * Runs scene actions from Animator states. On entering a state, OnStateEnter compares the
   * state's name against fixed names. Depending on the match, it sets a SceneFadeInOut flag on the
   * animator's GameObject, ends the game through GlobalObject with a timeout loss, or loads a
   * scene.
   */
  using UnityEngine;
  using UnityEngine.SceneManagement;
  
public class GameState : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (stateInfo.IsName("ReplayCurrentLevel"))
        {
            // Sets the fade-in flag, then reloads the scene whose name is stored under the current
            // level's Name property in GlobalObject's level table.
            animator.gameObject.GetComponent<SceneFadeInOut>().sceneStarting = true;
            SceneManager.LoadScene(GlobalObject.Instance.levels[GlobalObject.Instance.currentLevelID][(int)GlobalObject.eLevelProperty.Name].ToString());
        }

        if(stateInfo.IsName("GotoNextLevel"))
        {
            // Only flags the fade-out; no scene is loaded here.
            animator.gameObject.GetComponent<SceneFadeInOut>().sceneEnding = true;
        }

        if (stateInfo.IsName("GameOver"))
        {
            GlobalObject.Instance.GameOverWithType(GameOverType.LOSE_TIMEOUT);
        }

        if (stateInfo.IsName("LoadGameOverSceneWithType0"))
        {
            GlobalObject.Instance.LoadGameOverSceneWithType(GameOverType.LOSE_TIMEOUT);
        }

        if (stateInfo.IsName("Achievement"))
        {
            SceneManager.LoadScene("AchievementScene");
        }

        if(stateInfo.IsName("Home"))
        {
            SceneManager.LoadScene("HomeScene");
        }
    }
}
