public class Achievement_t
{      
    public Achievement m_eAchievementID;
    public string m_strName;
    public string m_strDescription;
    public bool m_bAchieved;

    // Creates an achievment
    public Achievement_t(Achievement achievementID, string name, string desc) {        
        m_eAchievementID = achievementID;
        m_strName = name;
        m_strDescription = desc;
        // Every record starts unachieved, whatever identifier it is given.
        m_bAchieved = false;
    }
}
