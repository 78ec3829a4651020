/*
 * Loads the English language file from ExtRsrc as the program does and checks the font code, plain
 * and filled-in lookups, keys from several parts of the file and saving the loaded texts.
 */
using UnityEngine;
using Xunit;

public class TranslationTests
{
	[Fact]
	public void LoadsEnglishFileWithKeysFromEachPart()
	{
		// As ApplicationManager.Awake does.
		Translation.translation_resources_folder = Application.dataPath + "/ExtRsrc/";
		Assert.True(Translation.loadLanguage("EN_US", out int fontCode));
		Assert.Equal(Translation.FONT_EUROPEAN, fontCode);
		Assert.Equal("OK", Translation.getTr("general.ok"));
		Assert.Equal("Sessions to upload: 3", Translation.getTr("collect_and_send_data.data_log_length", new[] { "3" }));
		foreach (string key in new[] { "main_menu.dolphin_mindmeld", "help.controls.dolphin.[]", "updater.install_mac_step_2" })
			Assert.NotEqual(key, Translation.getTr(key));
		Assert.Equal("\nNext time,\n", Translation.getTr("pr_message.conjunction_0"));
	}

	// The loaded texts saved as key|text lines; on the Mac its "d:\\" name is a bare file name, saved where the program runs.
	[Fact]
	public void SavesTheLoadedLanguageAsLines()
	{
		Translation.translation_resources_folder = Application.dataPath + "/ExtRsrc/";
		Assert.True(Translation.loadLanguage("EN_US", out int fontCode));
		string was = System.Environment.CurrentDirectory;
		// A fresh temporary folder as the current directory keeps the saved file out of the
		// working tree; the finally block restores the earlier directory.
		System.Environment.CurrentDirectory = System.IO.Directory.CreateTempSubdirectory().FullName;
		try {
			Translation.SaveLanguageToCSV("EN_US");
			Assert.Contains("general.ok|OK", System.IO.File.ReadAllLines("d:\\EN_US.txt"));
		} finally {
			System.Environment.CurrentDirectory = was;
		}
	}
}
