/*
 * Tracks which measurement files in a folder are loaded, in what order, and whether each has been
 * analysed, and holds project settings and lookup lists. GetPath drives the flow: it scans the
 * open file's folder for files with the configured extension, records the folder and its file
 * names in parallel lists, finds the open file, rebuilds the analysed flags and re-sorts by the
 * chosen mode. Folder and file positions are kept 1-based in FileOpenDocumentIndex and
 * FileOpenIndex. Every sort must move the flag arrays and per-folder settings along with the names
 * so the lists stay aligned. Save and Read persist only the last file path as XML, and a converter
 * formats floats for data binding.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml;
using System.IO;
using System.Collections;
using OBDATEC.Tools;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Data;
using System.Drawing;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Runtime.ExceptionServices;

namespace OBDATEC
{
	/// <summary>
	/// Pairs each image extension with the Aspose.Words save format at the same index; the
	/// constructor fills four of each in matching order.
	/// </summary>
	public class ImageType
	{
		public string[] imageExtern;
		public Aspose.Words.SaveFormat[] imageType;
	}
	public class CFileProject : INotifyPropertyChanged
	{
		public string strCurPath
		{
			get { return _strCurPath; }
			set { _strCurPath = value; }
		}
		private string _strCurPath = "";

		/// <summary>
		/// One entry per folder in FileDocumentPath at the same index, holding that folder's bare
		/// file names; IsFileAnalyse[i][j] is the analysed flag of FilePath[i][j], so the three
		/// lists must be reordered together.
		/// </summary>
		public List<string[]> FilePath { get; set; }
		public List<string> FileDocumentPath { get; set; }
		public string OpenFile { get; set; }
		/// <summary>
		/// 1-based positions of the open folder and open file, with 0 meaning none yet; code that
		/// subtracts 1 to index the lists needs both at least 1.
		/// </summary>
		public int FileOpenDocumentIndex { get; set; }
		public int FileOpenIndex { get; set; }
		public List<bool[]> IsFileAnalyse { get; set; }
		/// <summary>
		/// Per-folder settings aligned with FileDocumentPath; GetPath appends a false flag and an
		/// empty list for each folder that lacks them.
		/// </summary>
		public List<bool> m_IsApplyAllProject { get; set; }
		public List<List<string>> m_IsNotAppleAllProjectFilePath { get; set; }
		/// <summary>
		/// Extension, without the dot, that the folder scan keeps; it accepts exactly this text or
		/// its all-lowercase form.
		/// </summary>
		public string fileSuffixName = "IETN";
		public FileSortType m_FileSortType;
		public ViewType viewType;
		public ShowWinType showWin { get; set; }
		public SystemSet SystemSet { get; set; }
		public DisplaySet DisplaySet { get; set; }
		public FillMode Fill { get; set; }	//bOrgWave等价于fill_flag==Nofill
		public List<string> FilePaths { get; set; }
		public int FieldmapLength { get; set; }
		public int[,] Colortype { get; set; }
		public List<string> LinesStr { get; set; } //各曲线标志


		//设备信息
		public List<string> CheckBase { get; set; }
		public List<string> Equepment { get; set; }
		public List<string> Section { get; set; }
		public List<string> Grade { get; set; }
		public List<string> Level { get; set; }
		public bool bOrgWave { get; set; }//原始波
		public bool bCut { get; set; }//截取
		public ImageType image { get; set; }
		public List<string> OutFileList { get; set; }
		public SoftType softType = SoftType.Quality;
		public string SoftName = "灌浆质量检测";
		public float fViewFontSize = 14;
		/// <summary>
		/// Maps softType to an extension, giving an empty result for any value outside the three
		/// cases; the folder scan reads the fileSuffixName field rather than calling this, and with
		/// the default Quality type both give "IETN".
		/// </summary>
		public string GetFileSuffixName()
		{
			string suffix = "";
			switch (softType)
			{
				case SoftType.Thickness:
					suffix = "IETH";
					break;
				case SoftType.Quality:
					suffix = "IETN";
					break;
				case SoftType.Combination:
					suffix = "IETJ";
					break;
			}
			return suffix;
		}
		/// <summary>
		/// 64-entry colour ramp filled by AddColors, running from dark red through yellow and cyan
		/// to dark blue.
		/// </summary>
		public readonly System.Drawing.Color[] colors = new System.Drawing.Color[64];
		public List<SpeedFileInfo> speedFiles;
         
		/// <summary>
		/// Each list is created before its Add helper runs, since the helpers call Add on the
		/// property directly.
		/// </summary>
		public CFileProject()
		{
			IsFileAnalyse = new List<bool[]>();
			FilePath = new List<string[]>();
			FileDocumentPath = new List<string>();
			OpenFile = string.Empty;
			FileOpenDocumentIndex = 0;
			FileOpenIndex = 0;
			m_FileSortType = FileSortType.BaseFileName;
			m_IsApplyAllProject = new List<bool>();
			m_IsNotAppleAllProjectFilePath = new List<List<string>>();
			SystemSet = new SystemSet();
			DisplaySet = new DisplaySet();
			Fill = FillMode.Nofill;
			OutFileList = new List<string>();
			CheckBase = new List<string>();
			AddCheckBase();
			Equepment = new List<string>();
			AddEquepment();
			Section = new List<string>();
			AddSection();
			Grade = new List<string>();
			AddGrade();
			Level = new List<string>();
			AddLevel();
			image = new ImageType();
			image.imageExtern = new string[] { "png", "bmp", "emf", "jpeg" };
			image.imageType = new Aspose.Words.SaveFormat[] { Aspose.Words.SaveFormat.Png, Aspose.Words.SaveFormat.Bmp, Aspose.Words.SaveFormat.Emf, Aspose.Words.SaveFormat.Jpeg };
			bOrgWave = false;
			bCut = false;
			AddColors();
			speedFiles = new List<SpeedFileInfo>();

			apply = Apply.Wave;

			FilePaths = new List<string>();
			FieldmapLength = 512;
			// Sized from FieldmapLength, so that value must be set first; changing FieldmapLength
			// later does not resize this array.
			Colortype = new int[FieldmapLength, 4]; //显示类别：0时域 1频域 2多能域 3分层波速法
		}
		~CFileProject()
		{
		}
		#region add values

		private void AddColors()
		{
			// Five passes fill exactly 64 slots: 9 reds (127 up to 255 in steps of 16), 16
			// red-to-yellow, 16 yellow-to-cyan, 16 cyan-to-blue and 7 darkening blues. Passes two
			// to four stop once 16*i-1 exceeds 255, so i runs to 16.
			int colorCount = 0;
			//flag red
			for (int i = 8; i < 64; ++i)
			{
				if (i * 16 - 1 > 255) break;
				colors[colorCount++] = System.Drawing.Color.FromArgb(i * 16 - 1, 0, 0);
			}
			for (int i = 1; i < 64; ++i)
			{
				if (i * 16 - 1 > 255) break;
				colors[colorCount++] = System.Drawing.Color.FromArgb(255, 16 * i - 1, 0);
			}
			for (int i = 1; i < 64; ++i)
			{
				if (i * 16 - 1 > 255) break;
				// Only i = 16 takes this branch, giving (0, 255, 255) instead of a red of -1,
				// which FromArgb would reject.
				if (16 * i > 255)
					colors[colorCount++] = System.Drawing.Color.FromArgb(255 - 16 * i + 1, 255, 16 * i - 1);
				else
					colors[colorCount++] = System.Drawing.Color.FromArgb(255 - 16 * i, 255, 16 * i - 1);
			}
			for (int i = 1; i < 64; ++i)
			{
				if (i * 16 - 1 > 255) break;
				// Again only i = 16: green becomes 0 rather than -1, ending the pass at pure blue.
				if (16 * i > 255)
					colors[colorCount++] = System.Drawing.Color.FromArgb(0, 256 - 16 * i, 255);
				else
					colors[colorCount++] = System.Drawing.Color.FromArgb(0, 255 - 16 * i, 255);
			}
			for (int i = 1; i < 64; ++i)
			{
				// Stops after i = 7, so the last colour is (0, 0, 143) and colorCount reaches
				// exactly 64.
				if (i * 16 > 112) break;
				colors[colorCount++] = System.Drawing.Color.FromArgb(0, 0, 255 - 16 * i);
			}
		}
		private void AddCheckBase()
		{
			CheckBase.Add("JGJ/T 411-2017");
			CheckBase.Add("SL713-2015");
			CheckBase.Add("T/CECS G: J50-01-2019");
			CheckBase.Add("ASTM C1383-15");
		}
		private void AddEquepment()
		{
			Equepment.Add("IXREMEX-IET(C)");
		}
		private void AddSection()
		{
			Section.Add("板(0.96)");
			Section.Add("圆柱(0.92)");
			Section.Add("方形梁(0.87)");
			Section.Add("长方形梁(0.90)");
			Section.Add("空心圆筒(0.96)");
		}
		private void AddGrade()
		{
			Grade.Add("C15");
			Grade.Add("C20");
			Grade.Add("C25");
			Grade.Add("C30");
			Grade.Add("C35");
			Grade.Add("C40");
			Grade.Add("C45");
			Grade.Add("C50");
			Grade.Add("C55");
			Grade.Add("C60");
			Grade.Add("C65");
			Grade.Add("C70");
			Grade.Add("C75");
			Grade.Add("C80");
		}
		private void AddLevel()
		{
			Level.Add("Ⅰ级");
			Level.Add("Ⅱ级");
			Level.Add("Ⅲ级");
			Level.Add("Ⅳ级");
		}
		#endregion
		/// <summary>
		/// Call after setting OpenFile to a full path. If its folder holds no file with the
		/// extension, the method returns early and changes nothing. Otherwise the steps run in this
		/// order because the flags are built per folder and file, and sorting needs the flags and
		/// both 1-based indices in place.
		/// </summary>
		public void GetPath()
		{
			//子文件夹测试文件 只取与当前文件同一文件夹下
			if (!GetChildfilePath())
				return;

			UpdateOpenIndex();
			GetfileAnalyse();
			SortFile();
			// Folders seen for the first time get default settings here, keeping these two lists
			// as long as FileDocumentPath.
			if (m_IsNotAppleAllProjectFilePath.Count < FileDocumentPath.Count)
			{
				for (int i = m_IsNotAppleAllProjectFilePath.Count; i < FileDocumentPath.Count; ++i)
				{
					bool isApplyAllProject = false;
					List<string> isNotAppleAllProjectFilePath = new List<string>();
					m_IsApplyAllProject.Add(isApplyAllProject);
					m_IsNotAppleAllProjectFilePath.Add(isNotAppleAllProjectFilePath);
				}
			}
		}
		/// <summary>
		/// 设置当前分析
		/// </summary>
		/// <returns>true:当前分析发生改变</returns>
		public bool SetCurrentOpenFileAnalyse()
		{
			bool isChange = false;
			// Both indices must be at least 1; the result is true only when the flag actually
			// flips, so two calls in a row return true then false.
			if (!IsFileAnalyse[FileOpenDocumentIndex - 1][FileOpenIndex - 1])
			{
				IsFileAnalyse[FileOpenDocumentIndex - 1][FileOpenIndex - 1] = true;
				isChange = true;
			}
			return isChange;
		}
		/// <summary>
		/// 设置当前不分析
		/// </summary>
		/// <returns>true:当前分析发生改变</returns>
		public bool SetCurrentOpenFileNotAnalyse()
		{
			bool isChange = false;
			if (IsFileAnalyse[FileOpenDocumentIndex - 1][FileOpenIndex - 1])
			{
				IsFileAnalyse[FileOpenDocumentIndex - 1][FileOpenIndex - 1] = false;
				isChange = true;
			}
			return isChange;
		}
		public void UpdateOpenIndex()
		{
			// Splits at the last backslash, for example "C:\p\a.IETN" gives folder "C:\p" and name
			// "a.IETN"; the folder must already be in FileDocumentPath, which GetChildfilePath
			// ensures.
			string OpenDoucmentFile = OpenFile.Remove(OpenFile.LastIndexOf('\\'));
			string OpenFileFile = OpenFile.Remove(0, OpenFile.LastIndexOf('\\') + 1);
			// The loop below does not stop at a match, so the last equal name wins; if the name is
			// absent, FileOpenIndex keeps its old value.
			FileOpenDocumentIndex = FileDocumentPath.IndexOf(OpenDoucmentFile) + 1;
			//在m_FilePath中查找FileIndex
			for (int i = 0; i < FilePath[FileOpenDocumentIndex - 1].Length; ++i)
			{
				if (OpenFileFile == FilePath[FileOpenDocumentIndex - 1][i])
				{
					FileOpenIndex = i + 1;
				}
			}
		}
		/// <summary>
		///  进行排序分类操作
		/// </summary>
		public void SortFile()
		{
			// BaseNon and any unlisted value leave the order unchanged.
			switch (m_FileSortType)
			{
				case FileSortType.BaseNon:
				default:
					return;
				case FileSortType.BaseProName:
					SortByProName();
					break;
				case FileSortType.BaseFileName:
					SortByFileName();
					break;
				case FileSortType.BaseTeseDate:
					SortByTestDate();
					break;
			}
		}
		#region Sort
		/// <summary>
		/// 按测试项目名排序
		/// </summary>
		private void SortByProName()
		{
			if (FileDocumentPath.Count > 0)
			{
				//临时变量
				string ProName = string.Empty;
				List<string[]> filePath_temp = new List<string[]>();
				List<string> FileDocumentPath_temp = new List<string>();
				List<bool[]> isFileAnalyse_temp = new List<bool[]>();
				// These copies hold references to the same inner lists, so each folder's
				// List<string> object moves to its new position.
				List<bool> isApplyAll_temp = new List<bool>(m_IsApplyAllProject);
				List<List<string>> isNotApplyAll_temp = new List<List<string>>(m_IsNotAppleAllProjectFilePath);
				// Remember the open folder's name so that its new 1-based position can be found
				// after sorting.
				if (FileOpenDocumentIndex > 0)
				{
					ProName = FileDocumentPath[FileOpenDocumentIndex - 1];
				}

				FileOpenDocumentIndex = 0;//全部初始化为第一个项目
								  //保存文件名
				for (int i = 0; i < FileDocumentPath.Count; i++)
				{
					FileDocumentPath_temp.Add(FileDocumentPath[i]);
				}
				//保存文件路径
				for (int i = 0; i < FilePath.Count; i++)
				{
					// Copies each folder's names and flags into new arrays that the refill below
					// draws from.
					int count = FilePath[i].Length;
					int countAnalyse = IsFileAnalyse[i].Length;
					string[] file = new string[count];
					bool[] isAnalyse = new bool[countAnalyse];
					for (int j = 0; j < count; j++)
						file[j] = FilePath[i][j];
					for (int j = 0; j < countAnalyse; j++)
						isAnalyse[j] = IsFileAnalyse[i][j];
					isFileAnalyse_temp.Add(isAnalyse);
					filePath_temp.Add(file);
				}
				//对项目名进行排序
				FilePath.Clear();
				IsFileAnalyse.Clear();
				m_IsApplyAllProject.Clear();
				m_IsNotAppleAllProjectFilePath.Clear();
				// Only the folder names are sorted; the file lists, flag arrays and apply-all
				// settings are then moved to match by looking each sorted name up in the saved copy.
				// A folder just added has no apply-all entry yet and gets the default one here.
				FileDocumentPath.Sort();
				//路径重新赋值
				for (int i = 0; i < FileDocumentPath.Count; i++)
				{
					int loc = 0;
					for (int j = 0; j < FileDocumentPath.Count; j++)
					{
						if (FileDocumentPath[i].CompareTo(FileDocumentPath_temp[j]) == 0)
						{
							loc = j;
							FilePath.Add(filePath_temp[loc]);
							IsFileAnalyse.Add(isFileAnalyse_temp[loc]);
							m_IsApplyAllProject.Add(loc < isApplyAll_temp.Count && isApplyAll_temp[loc]);
							m_IsNotAppleAllProjectFilePath.Add(loc < isNotApplyAll_temp.Count ? isNotApplyAll_temp[loc] : new List<string>());
						}
					}
					// CompareTo is culture-aware, the same as the default comparer used by Sort,
					// so the saved name is found again.
					if (ProName.CompareTo(FileDocumentPath[i]) == 0)
						FileOpenDocumentIndex = i + 1;
				}
			}
		}
		/// <summary>
		/// 按文件名排序
		/// </summary>
		private void SortByFileName()
		{
			//保留文件名
			if (FileDocumentPath.Count > 0)
			{
				string openFileName = string.Empty;
				// Keep the open file's name so its position can be restored after each folder is
				// reordered.
				if (FileOpenDocumentIndex > 0 && FileOpenIndex > 0)
				{
					openFileName = FilePath[FileOpenDocumentIndex - 1][FileOpenIndex - 1];
				}
				for (int i = 0; i < FilePath.Count; i++)
				{
					// Keys come out in sorted order with their flags attached, so names and flags
					// stay paired; Add throws on a duplicate key, but names from one directory
					// listing are distinct.
					SortedList<string, bool> sList = new SortedList<string, bool>(); //定义SortedList类的新实例
														 //对于当前项目
					for (int j = 0; j < FilePath[i].Length; j++)
					{
						sList.Add(FilePath[i][j], IsFileAnalyse[i][j]);
					}
					//定义IList来保存键 
					IList<string> ic = sList.Keys;
					// Writes back in place, so the arrays keep their length and identity.
					for (int j = 0; j < FilePath[i].Length; j++)
					{
						FilePath[i][j] = ic[j];
						IsFileAnalyse[i][j] = sList[ic[j]];
					}
				}
				//寻找FileOpenIndex
				for (int i = 0; i < FilePath[FileOpenDocumentIndex - 1].Length; i++)
				{
					// Requires FileOpenDocumentIndex of at least 1; if the name is not found,
					// FileOpenIndex is unchanged.
					if (openFileName.CompareTo(FilePath[FileOpenDocumentIndex - 1][i]) == 0)
					{
						FileOpenIndex = i + 1;
					}
				}
			}
		}
		/// <summary>
		/// 按测试时间排序
		/// 已分析的和未分析的分开，各自按文件名排序，已分析的在前，最后组成文件序列
		/// </summary>
		private void SortByTestDate()
		{
			if (FileDocumentPath.Count > 0)
			{
				// The break only leaves the inner loop; the scan still only decides whether any
				// flag is set anywhere.
				bool isalreadyData = false;
				for (int i = 0; i < IsFileAnalyse.Count; ++i)
					for (int j = 0; j < IsFileAnalyse[i].Length; ++j)
					{
						if (IsFileAnalyse[i][j])
						{
							isalreadyData = true;
							break;
						}
					}
				// With nothing analysed, grouping would not change the order, so plain name order
				// is used.
				if (!isalreadyData)
				{
					SortByFileName();
					return;
				}

				//临时变量
				string openFileName = string.Empty;
				if (FileOpenDocumentIndex > 0 && FileOpenIndex > 0)
				{
					openFileName = FilePath[FileOpenDocumentIndex - 1][FileOpenIndex - 1];
				}
				//对于每个测试文件
				for (int i = 0; i < FilePath.Count; i++)
				{
					// Example: b (analysed), a (not), c (analysed) becomes b, c, a with flags
					// true, true, false.
					SortedList<string, bool> alreadySList = new SortedList<string, bool>(); //定义SortedList类的新实例
					SortedList<string, bool> notAlreadySList = new SortedList<string, bool>(); //定义SortedList类的新实例
																   //对于当前项目
					for (int j = 0; j < FilePath[i].Length; j++)
					{
						if (IsFileAnalyse[i][j])
						{
							alreadySList.Add(FilePath[i][j], true);
						}
						else
						{
							notAlreadySList.Add(FilePath[i][j], false);
						}
					}
					//定义IList来保存键 
					IList<string> alreadyIC = alreadySList.Keys;
					IList<string> notAlreadyIC = notAlreadySList.Keys;
					//写入文件结果
					for (int j = 0; j < alreadyIC.Count; j++)
					{
						FilePath[i][j] = alreadyIC[j];
						IsFileAnalyse[i][j] = true;
					}
					// The second group fills the rest; the two counts add up to the array length
					// because every file went into exactly one list.
					for (int j = alreadyIC.Count; j < alreadyIC.Count + notAlreadyIC.Count; j++)
					{
						FilePath[i][j] = notAlreadyIC[j - alreadyIC.Count];
						IsFileAnalyse[i][j] = false;
					}
				}
				//寻找FileOpenIndex
				for (int i = 0; i < FilePath[FileOpenDocumentIndex - 1].Length; i++)
				{
					if (openFileName.CompareTo(FilePath[FileOpenDocumentIndex - 1][i]) == 0)
					{
						FileOpenIndex = i + 1;
					}
				}
			}
		}
		#endregion

		#region Save Read
		/// <summary>
		/// Read looks for a node whose last child is FileProject, so nothing may be appended to
		/// xmlRoot after this call if the value is to be found again.
		/// </summary>
		public void Save(XmlDocument xml, XmlElement xmlRoot)
		{
			XmlElement xmlCurPath = xml.CreateElement("FileProject");
			xmlRoot.AppendChild(xmlCurPath);
			XmlHelper.CreateElement(xml, xmlCurPath, "LastFile", _strCurPath);
		}
		public void Read(XmlNodeList nodes)
		{
			// Reads only when a match is found, so with no match _strCurPath keeps its value; each
			// node must be an element with at least one child.
			XmlElement xmlCurPath = nodes[0] as XmlElement;
			bool isFindFlag = false;
			for (int i = 0; i < nodes.Count; i++)
			{
				if ((nodes[i] as XmlElement).LastChild.Name == "FileProject")
				{
					xmlCurPath = nodes[i] as XmlElement;
					isFindFlag = true;
					break;
				}
			}
			if (isFindFlag)
			{
				XmlHelper.GetElementValue(xmlCurPath, "LastFile", out _strCurPath);
			}
		}
		#endregion
		#region private function
		/// <summary>
		/// 获取子测试文件列表
		/// </summary>
		private bool GetChildfilePath()
		{
			//获取测试文件根目录
			string curPath = OpenFile.Remove(OpenFile.LastIndexOf("\\")); //当前目录
			// Takes the folder part of OpenFile and lists only the files directly in it, not in
			// subfolders.
			string[] temp = Directory.GetFiles(curPath);
			int fileCount = 0;
			//根据后缀过滤 记录文件数，得到Buffer
			for (int i = 0; i < temp.Length; i++)
			{
				string extern_name = string.Empty;
				string strTemp = string.Empty;
				int slashLoc = temp[i].LastIndexOf("\\");
				strTemp = temp[i].Remove(0, slashLoc + 1);
				// Text after the last dot; "x.ietn" gives "ietn", which passes, while "x.Ietn"
				// does not.
				extern_name = strTemp.Remove(0, strTemp.LastIndexOf('.') + 1);
				if (extern_name == fileSuffixName || extern_name == fileSuffixName.ToLower())
				{
					// Matches are cut to the bare name and others set to null, so the second pass
					// copies the survivors in listing order.
					temp[i] = strTemp;
					fileCount += 1;
				}
				else
				{
					temp[i] = null;
				}
			}
			//当前文件位置小于等于0，即当前文件下无可识别文件
			if (fileCount <= 0)
				return false;
			//判断是否存在当前文件夹下
			if (!FileDocumentPath.Contains(curPath)) //项目内容不存在
				FileDocumentPath.Add(curPath);
			// A folder met before keeps its index and has its file list replaced below; a new
			// folder is appended to both lists at the same position.
			FileOpenDocumentIndex = FileDocumentPath.IndexOf(curPath) + 1; //可能之前文件中已处理过，直接获取文件索引值
			string[] file = new string[fileCount];
			int num = 0;
			for (int i = 0; i < temp.Length; i++)
			{
				if (temp[i] != null)
				{
					file[num] = temp[i];
					num++;
				}
			}
			// Relies on FilePath and FileDocumentPath growing together, so a new folder's index is
			// exactly one past FilePath's end.
			if (FilePath.Count < FileOpenDocumentIndex)
				FilePath.Add(file);
			else
				FilePath[FileOpenDocumentIndex - 1] = file;
			return true;
		}
		/// <summary>
		/// 获得每个文件是否已分析
		/// </summary>
		private void GetfileAnalyse()
		{
			// Rebuilt for every folder, not only the scanned one, with each array as long as its
			// FilePath entry, which the sorts depend on.
			IsFileAnalyse.Clear();
			for (int i = 0; i < FilePath.Count; ++i) //对于每个项目
			{
				int count = FilePath[i].Length;
				bool[] isAnalyse = new bool[count];
				for (int j = 0; j < count; ++j) //对于某个项目中的每个文件
				{
					isAnalyse[j] = App.AppFile.IsFileAnalyse(FileDocumentPath[i] + "\\" + FilePath[i][j]);
				}
				IsFileAnalyse.Add(isAnalyse);
			}
		}
		#endregion
		public Apply apply;
		#region 属性更改事件 INotifyPropertyChanged
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Raises PropertyChanged through a local copy, so a handler removed on another thread
		/// between the check and the call causes no null reference.
		/// </summary>
		private void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
	}

	/// <summary>
	/// Formats a float as text with two decimals for binding and parses the text back.
	/// </summary>
	public class FloatDepth2TextConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter,
			System.Globalization.CultureInfo culture)
		{
			// The value must be a boxed float, not a double; for example 1.236f gives "1.24". The
			// current thread culture is used, not the culture argument.
			return ((float)value).ToString("0.00");
		}
		public object ConvertBack(object value, Type targetType, object parameter,
			System.Globalization.CultureInfo culture)
		{
			float fTmpValue;
			// Text that does not parse, or a value that is not a string, becomes 0 instead of
			// failing the binding.
			if (float.TryParse(value as string, out fTmpValue))
			{
				return fTmpValue;
			}
			else
				return 0f;
		}
	}
}
