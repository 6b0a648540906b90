/*
 * Appends gameplay records as comma-separated rows to a per-device CSV file under the persistent
 * data path. SaveData first calls CreateFile, which builds the path and writes the header row only
 * when the file is absent. It then turns a SaveDataFormat value into one text row and appends it
 * through a new FileStream that is closed right after the write. SaveDataFormat holds one row's
 * fourteen values and renders them in the header's column order.
 */
using UnityEngine;
using System.Text;
using System.IO;
using System.Globalization;

public class GameplayData : MonoBehaviour
{
    private string path = string.Empty;
    private string fileName = string.Empty;
    private FileStream file;

    private void Awake()
    {
    }

    public void CreateFile()
    {
        // The file name comes from the device name, so each call rebuilds the same path. The mail
        // sender builds the same name to find this file.
        fileName = UnityEngine.SystemInfo.deviceName + "_gameplayData.csv";
        path = Application.persistentDataPath + "/" + fileName;
        
        // An existing file already has its header, so returning here keeps a second header from
        // being appended.
        if (File.Exists(path))
        {
            return;
        }

        byte[] info = null;
        // The header lists the fourteen columns in the order GetDataInString writes them, and its
        // first column starts with #.
        info = Encoding.ASCII.GetBytes("#Player level,Gold,Gems,Highest Unlocked Node,Player Robot Name,Health,Quick Attack,Heavy Attack,Buff(Health/Light/Heavy),Fight Type,Fight Number,Win/Loss,WinStarCount,SupportCardsOwned\n");
       
        // Append mode creates the file when it is missing. Closing the stream at once means no
        // handle stays open between saves.
        file = new FileStream(path, FileMode.Append);
        file.Write(info, 0, info.Length);
        file.Close();

    }

    public void SaveData(SaveDataFormat saveData)
    {
        // This call must come first, because it is what sets path, which stays empty until then.
        // It also ensures the header comes before the first data row.
        CreateFile();
        string strSaveData = saveData.GetDataInString();

        byte[] info = null;
        info = Encoding.ASCII.GetBytes(strSaveData);

        file = new FileStream(path, FileMode.Append);
        file.Write(info, 0, info.Length);
        file.Close();
        
    }

}


/// <summary>
/// Holds one CSV row's values, with fields kept in header column order.
/// </summary>
public struct SaveDataFormat
{
    //           Level        Gold Gem Level Robo Health Quick     Heavy   Buff      Fight2D  opponent win/loss star    supportCards
    //player      1           2032  5   1     r_s  0.588  2.10     2.17    l_b       node     s_s_n    w        1        honey_robin,hello_robo
    //player      1           1322  5   1     r_s  0.58   2.10     2.27    l_b       node     n_s_s    w        1        honey_robin

    private int m_iPlayerLevel;
    private int m_iTotalGold;
    private int m_iTotalGems;
    private int m_iHighestUnlockedNode;

    private string m_strPlayerRobotName;
    private float m_iRobotHealth;
    private float m_iRobotQuickAttack;
    private float m_iRobotHeavyAttack;
    private string m_strBuffTaken;

    private string m_strFightType;
    private int m_iFightNumber;
    private string m_strResultStatus;
    private int m_iStarCount;

    private string m_strSupportCardOwned;

    /// <summary>
    /// Copies each argument into its field unchanged, with no checks or trimming.
    /// </summary>
    public SaveDataFormat(int playerLevel,int totalGold,int totalGems,int highestUnlockedNode,string robotName,float robotHealth,float robotQuickAttack,
        float robotHeavyAttack,string buffTaken,string fightType,int fightNumber,string resultStatus,int starCount,string supportCardOwned) 
     {
         m_iPlayerLevel = playerLevel;
         m_iTotalGold = totalGold;
         m_iTotalGems = totalGems;
         m_iHighestUnlockedNode = highestUnlockedNode;

         m_strPlayerRobotName = robotName;
         m_iRobotHealth = robotHealth;
         m_iRobotQuickAttack = robotQuickAttack;
         m_iRobotHeavyAttack = robotHeavyAttack;
         m_strBuffTaken = buffTaken;

         m_strFightType = fightType;
         m_iFightNumber = fightNumber;
         m_strResultStatus = resultStatus;
         m_iStarCount = starCount;

         m_strSupportCardOwned = supportCardOwned;
        } 

    public string GetDataInString()
    {
        // Builds one row that ends in a newline. The three floats are written with the invariant
        // culture, so their decimal separator is always a dot and never a comma that would shift
        // the columns.
        string strSaveDataFormat = string.Empty
            + m_iPlayerLevel + ","
            + m_iTotalGold +","
            + m_iTotalGems +","
            + m_iHighestUnlockedNode +","

            + m_strPlayerRobotName +","
            + m_iRobotHealth.ToString(CultureInfo.InvariantCulture) +","
            + m_iRobotQuickAttack.ToString(CultureInfo.InvariantCulture) +","
            + m_iRobotHeavyAttack.ToString(CultureInfo.InvariantCulture) +","
            + m_strBuffTaken +","

            + m_strFightType +","
            + m_iFightNumber +","
            + m_strResultStatus +","
            + m_iStarCount +","

            + m_strSupportCardOwned
            +"\n"
            
            ;
        return strSaveDataFormat;
    }
    
}
