using UnityEngine;

public class LiteXMLReader
{
		public bool isOpeningTag;
		public string tagName = string.Empty;
		public string content = string.Empty;
 
		private int index;
		private string xmlString = string.Empty;
 
		public LiteXMLReader(string newXmlString)
		{
			this.xmlString = newXmlString;
		}
 
		private int IndexOf(char pChar , int pIndex)
		{	
			for(int i=pIndex;i<xmlString.Length;i++)
			{	
				if(xmlString[i] == pChar) 
				{
					return i;
				}	
			}
			return -1;
		}
 
		public bool Read()
		{
			// Once index is -1 it stays there, and every later Read returns false.
			if(index > -1)
			{
				// find the first open-tag
				index = xmlString.IndexOf("<",index);
			}
 
			// reached end of string? false
			if(index == -1)
			{
				return false;
			}
 
			// move next..
			index++;
 
			// find the end of the tag
			// find the first space ' '
			int endIndex = IndexOf('>' , index);
			int spaceIndex = IndexOf(' ' , index);
			// The tag name ends at the first space or '>', whichever comes first, so attributes
			// are skipped.
			if(spaceIndex == -1 || endIndex < spaceIndex)
			{
				spaceIndex = endIndex;
			}
			if(endIndex == -1) 
			{
				return false;
			}
 
			// set the tagname
			tagName = xmlString.Substring(index,spaceIndex-index);
 
			// check if the tag is a closing-tag or an opening-tag
			index = endIndex;
			if(tagName.StartsWith("/"))
			{
				isOpeningTag = false;
				tagName = tagName.Remove(0,1);
			}
			else
			{
				isOpeningTag = true;
			}
 
			// Content is set only for opening tags, so after a closing tag it keeps its previous
			// value. "<a> 5 </a>" gives tag "a" and content "5".
			if(isOpeningTag) 
			{
				// find the next tag
				int closingIndex = xmlString.IndexOf("<",index);
				if(closingIndex == -1) 
				{
					return false;
				}
 
				// set the content
				content = xmlString.Substring(index+1,closingIndex-index-1);
				content = content.Trim();
			}
 
			// end
			return true;
		}
 
		public bool Read(string endingTag)
		{
			bool isReading = this.Read();
			// Returns false at the matching closing tag, so callers can loop until "</items>".
			if(this.tagName == endingTag && !this.isOpeningTag)
			{
				isReading = false;
			}
			return isReading;
		}
}
