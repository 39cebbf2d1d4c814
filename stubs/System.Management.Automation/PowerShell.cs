// Stand-in for the Windows PowerShell hosting API (System.Management.Automation), which Mono
// does not have. Only the members that GraphEMS calls. It hands each pipeline to real
// PowerShell: one `pwsh` process (found on PATH) per Invoke.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Text;
using System.Management.Automation.Runspaces;

namespace System.Management.Automation
{
	//one object of a pipeline's output, as its text
	public class PSObject
	{
		private readonly string text;
		
		internal PSObject(string text)
		{
			this.text = text;
		}
		
		public override string ToString()
		{
			return text;
		}
	}
	
	//a snap-in that could not be added
	public class PSSnapInException : Exception
	{
		internal PSSnapInException(string message) : base(message)
		{
		}
	}
	
	//a snap-in that was added
	public class PSSnapInInfo
	{
		internal PSSnapInInfo()
		{
		}
	}
	
	//a script that did not parse or stopped with a terminating error
	public class RuntimeException : Exception
	{
		internal RuntimeException(string message) : base(message)
		{
		}
	}
}

namespace System.Management.Automation.Runspaces
{
	//the snap-ins a runspace loads; each one is the PowerShell module of the same name
	public class RunspaceConfiguration
	{
		internal readonly List<string> snapIns = new List<string>();
		
		public static RunspaceConfiguration Create()
		{
			return new RunspaceConfiguration();
		}
		
		public PSSnapInInfo AddPSSnapIn(string name, out PSSnapInException warning)
		{
			Pipeline pipeline = new Pipeline(new RunspaceConfiguration());
			pipeline.Commands.AddScript("Get-Module -ListAvailable -Name '" + name.Replace("'", "''") + "'");
			if (pipeline.Invoke().Count == 0)
			{
				warning = new PSSnapInException("No Windows PowerShell snap-in '" + name + "' is available: no module of that name is on PSModulePath.");
				return null;
			}
			warning = null;
			snapIns.Add(name);
			return new PSSnapInInfo();
		}
	}
	
	public static class RunspaceFactory
	{
		public static Runspace CreateRunspace()
		{
			return new Runspace(RunspaceConfiguration.Create());
		}
		
		public static Runspace CreateRunspace(RunspaceConfiguration configuration)
		{
			return new Runspace(configuration);
		}
	}
	
	//each Invoke starts its own pwsh, so a runspace holds no process between pipelines
	public class Runspace
	{
		private readonly RunspaceConfiguration configuration;
		
		internal Runspace(RunspaceConfiguration configuration)
		{
			this.configuration = configuration;
		}
		
		public void Open()
		{
		}
		
		public void Close()
		{
		}
		
		public Pipeline CreatePipeline()
		{
			return new Pipeline(configuration);
		}
	}
	
	//the commands of a pipeline, each as PowerShell text that reads its own source
	public class CommandCollection
	{
		internal readonly List<string> parts = new List<string>();
		
		public void AddScript(string scriptContents)
		{
			parts.Add(". ([scriptblock]::Create(" + Literal(scriptContents) + "))");
		}
		
		public void Add(string command)
		{
			parts.Add("& " + Literal(command));
		}
		
		//the text travels as base64, so no quote inside it can end the string early
		internal static string Literal(string text)
		{
			return "([Text.Encoding]::UTF8.GetString([Convert]::FromBase64String('" + Convert.ToBase64String(Encoding.UTF8.GetBytes(text)) + "')))";
		}
	}
	
	public class Pipeline
	{
		private readonly RunspaceConfiguration configuration;
		private readonly CommandCollection commands = new CommandCollection();
		
		internal Pipeline(RunspaceConfiguration configuration)
		{
			this.configuration = configuration;
		}
		
		public CommandCollection Commands
		{
			get { return commands; }
		}
		
		//runs the commands piped into each other; errors that do not stop the pipeline are dropped,
		//as the callers read no error stream
		public Collection<PSObject> Invoke()
		{
			StringBuilder script = new StringBuilder();
			script.AppendLine("[Console]::OutputEncoding = [Text.UTF8Encoding]::new($false)");
			script.AppendLine("$ProgressPreference = 'SilentlyContinue'; $PSStyle.OutputRendering = 'PlainText'");
			//PowerShell 7 has no snap-ins: Get-PSSnapin lists the modules in their place
			script.AppendLine("function Get-PSSnapin { param([switch]$Registered) Get-Module -ListAvailable:$Registered | Sort-Object Name -Unique | Select-Object Name }");
			script.AppendLine("try {");
			foreach (string name in configuration.snapIns)
			{
				script.AppendLine("Import-Module " + CommandCollection.Literal(name) + " -ErrorAction Stop");
			}
			script.AppendLine("$output = & { " + string.Join(" | ", commands.parts) + " } 2>$null 6>$null");
			script.AppendLine("} catch { $e = $_.Exception; while ($e.InnerException) { $e = $e.InnerException }; [Console]::Error.Write($e.Message); exit 1 }");
			script.AppendLine("foreach ($o in $output) { [Console]::Out.Write([string]$o + [char]0) }");
			script.AppendLine("exit 0");
			
			ProcessStartInfo start = new ProcessStartInfo("pwsh", "-NoProfile -NonInteractive -EncodedCommand " + Convert.ToBase64String(Encoding.Unicode.GetBytes(script.ToString())));
			start.UseShellExecute = false;
			start.CreateNoWindow = true;
			start.RedirectStandardInput = true;
			start.RedirectStandardOutput = true;
			start.RedirectStandardError = true;
			start.StandardOutputEncoding = new UTF8Encoding(false);
			start.StandardErrorEncoding = new UTF8Encoding(false);
			using (Process process = Process.Start(start))
			{
				process.StandardInput.Close();
				System.Threading.Tasks.Task<string> error = process.StandardError.ReadToEndAsync();
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				if (process.ExitCode != 0)
				{
					throw new RuntimeException(error.Result.Trim());
				}
				Collection<PSObject> results = new Collection<PSObject>();
				string[] objects = output.Split('\0');
				//the text after the last separator is not an object
				for (int i = 0; i < objects.Length - 1; i++)
				{
					results.Add(new PSObject(objects[i]));
				}
				return results;
			}
		}
	}
}
