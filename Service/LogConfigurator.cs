/*
 * Builds the process-wide NLog configuration and installs it through LogManager.Configuration. It
 * adds a colored console target only when the process runs interactively, and a rolling file
 * target in every case. The two Add helpers only append targets and rules to the configuration
 * passed in, so they must run before that configuration is assigned.
 */
#pragma warning disable
using System;
using System.IO;
using NLog;
using NLog.Conditions;
using NLog.Config;
using NLog.Layouts;
using NLog.Targets;

internal static class LogConfigurator
{
	private const string DefaultLayout = "${date:format=yyyy-MM-dd|HH\\:mm\\:ss.fff}|${level:format=FirstCharacter}|${logger}| ${message} ${exception:format=ToString}";

	/// <summary>
	/// Set only after the configuration has been assigned, so a Configure call that throws part way
	/// leaves it false and the next call rebuilds everything.
	/// </summary>
	private static bool _configured;

	internal static void Configure()
	{
		if (_configured)
		{
			return;
		}
		LoggingConfiguration loggingConfiguration = new LoggingConfiguration();
		// Environment.UserInteractive is false when the process runs as a Windows service, so a
		// service run logs to the file only.
		bool userInteractive = Environment.UserInteractive;
		if (userInteractive)
		{
			AddConsoleTarget(loggingConfiguration);
		}
		AddFileTarget(loggingConfiguration);
		LogManager.Configuration = loggingConfiguration;
		_configured = true;
	}

	private static void AddConsoleTarget(LoggingConfiguration loggingConfiguration)
	{
		// Each highlighting rule pairs a parsed condition with a foreground color on black, and
		// the rules are kept in the order added.
		ColoredConsoleTarget coloredConsoleTarget = new ColoredConsoleTarget();
		coloredConsoleTarget.Layout = ResourceStrings.GetString(7129);
		coloredConsoleTarget.RowHighlightingRules.Add(new ConsoleRowHighlightingRule(ConditionParser.ParseExpression(ResourceStrings.GetString(6210)), ConsoleOutputColor.Gray, ConsoleOutputColor.Black));
		coloredConsoleTarget.RowHighlightingRules.Add(new ConsoleRowHighlightingRule(ConditionParser.ParseExpression(ResourceStrings.GetString(6314)), ConsoleOutputColor.DarkGray, ConsoleOutputColor.Black));
		coloredConsoleTarget.RowHighlightingRules.Add(new ConsoleRowHighlightingRule(ConditionParser.ParseExpression(ResourceStrings.GetString(6322)), ConsoleOutputColor.White, ConsoleOutputColor.Black));
		coloredConsoleTarget.RowHighlightingRules.Add(new ConsoleRowHighlightingRule(ConditionParser.ParseExpression(ResourceStrings.GetString(6299)), ConsoleOutputColor.Yellow, ConsoleOutputColor.Black));
		coloredConsoleTarget.RowHighlightingRules.Add(new ConsoleRowHighlightingRule(ConditionParser.ParseExpression(ResourceStrings.GetString(6368)), ConsoleOutputColor.Red, ConsoleOutputColor.Black));
		coloredConsoleTarget.RowHighlightingRules.Add(new ConsoleRowHighlightingRule(ConditionParser.ParseExpression(ResourceStrings.GetString(6344)), ConsoleOutputColor.Magenta, ConsoleOutputColor.Black));
		loggingConfiguration.AddTarget(ResourceStrings.GetString(6352), coloredConsoleTarget);
		// The console rule starts at Trace, the lowest level, while the file rule below starts at
		// Info.
		loggingConfiguration.LoggingRules.Add(new LoggingRule(ResourceStrings.GetString(6440), LogLevel.Trace, coloredConsoleTarget));
	}

	private static void AddFileTarget(LoggingConfiguration loggingConfiguration)
	{
		// The log file sits under the machine-wide common application data folder, not a per-user
		// folder.
		string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ResourceStrings.GetString(6442));
		FileTarget fileTarget = new FileTarget();
		fileTarget.Layout = ResourceStrings.GetString(6429);
		fileTarget.FileName = path;
		// With ArchiveOldFileOnStartup the previous run's file is archived at each start, rolling
		// numbering shifts older archives up by one, and MaxArchiveFiles of 2 keeps only the two
		// newest.
		fileTarget.ArchiveFileName = path + ResourceStrings.GetString(6534);
		fileTarget.ArchiveOldFileOnStartup = true;
		fileTarget.ArchiveNumbering = ArchiveNumberingMode.Rolling;
		fileTarget.MaxArchiveFiles = 2;
		loggingConfiguration.AddTarget(ResourceStrings.GetString(6557), fileTarget);
		loggingConfiguration.LoggingRules.Add(new LoggingRule(ResourceStrings.GetString(6552), LogLevel.Info, fileTarget));
	}
}
#pragma warning restore
