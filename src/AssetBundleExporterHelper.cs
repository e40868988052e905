using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
[ExecuteInEditMode]
public class AssetBundleExporterHelper : MonoBehaviour
{
    public ExportList exportList;
	
    public void Initialize()
    {
        exportList = gameObject.GetComponent<ExportList>();
    }
      
    /// <summary>
    /// Returns only after the whole CSV has downloaded, and gives name to version pairs built from
    /// its text.
    /// </summary>
    public Dictionary<string, int> DownloadAssetVersions(string pVersionFileName)
	{
        //grab the csv file, load it into a variable[]
        string remotePath = NetworkUpdateManager.CSV_REMOTE_FOLDER + "/data/" + pVersionFileName + ".csv";

        using (WWW www = new WWW(remotePath))
        {
            while (!www.isDone)
            {
            }

            //create a string that holds the contents of the downloaded csv file
            string downloadedText = System.Text.Encoding.UTF8.GetString(www.bytes);

            //use that string to build a dictionary
            return LoadVersionDataAsDictionary(downloadedText);

        }		
	}

    //assumes the first column is the key (Name) and the second column is the value (version #)
    public Dictionary<string, int> LoadVersionDataAsDictionary(string pVersionFileContents)
    {
        Dictionary<string, int> dataDictionary = new Dictionary<string, int>(0);

        string csvData = pVersionFileContents;

        // Row 0 holds the column headers and is skipped.
        string[] csvLines = csvData.Split(CSVLoader.NEW_LINE);			//split it into rows
        string curkey = string.Empty;
        int curvalue = 0;

        //add each value to the dictionary, skipping the top row which are the column headers
        string[] row = null;
        
        for (int lineIndex = 1; lineIndex < csvLines.Length; lineIndex++)
        {
                string line = csvLines[lineIndex];
                
                int quoteStart = 0;  
                
                char[] lineChars = new char[line.Length];
                
                //replace comma field separators with non-presentable pipes, unless they are contained as free text within quotation marks.   
                for (int charIndex = 0; charIndex < line.Length; charIndex++) //find the strings surounded by quotation marks and replace the commas in them.
                {
                    // Quotes become spaces rather than being removed, so the line keeps its length
                    // and quoted text gains surrounding spaces.
                    if (line[charIndex] == '\"' && quoteStart > 0)
                    {
                        quoteStart = 0;
                        lineChars[charIndex] = ' ';  //cast end quote to empty character
                    }
                    else if (line[charIndex] == '\"' && quoteStart == 0)
                    {
                        quoteStart = charIndex;
                        lineChars[charIndex] = ' ';  //cast start quote to empty character
                    }
                    else if (line[charIndex] == CSVLoader.FIELD_DELIMITER && quoteStart == 0)
                    {
                        lineChars[charIndex] = '|';  //cast comma to a character that we can see
                    }
                    else
                    {
                        lineChars[charIndex] = line[charIndex];
                    }
                }
                
                row = (new string(lineChars)).Split('|'); //use our pipe character as the field deliniator
                
                // Lines with fewer than two fields, such as a trailing blank line, are skipped,
                // and columns after the second are ignored. Dictionary.Add throws on a repeated
                // key, so each name may appear only once.
                if (row.Length > 1)
                {                                                     
                    curkey = row[0];
                    curvalue = (int)CSVLoader.ParseString(row[1]);

                    dataDictionary.Add(curkey, curvalue);
                }
                
        }

        return dataDictionary;
    }



    public void CleanUp()
    {
    }
}
