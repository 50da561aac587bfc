namespace CyraDor.Properties
{
	[System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0"), System.Diagnostics.DebuggerNonUserCode]
	internal class Resources
	{
		private static global::System.Resources.ResourceManager resourceMan;

		private static global::System.Globalization.CultureInfo resourceCulture;

		internal Resources()
		{
		}

		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(Resources.resourceMan, null))
				{
					Resources.resourceMan = new global::System.Resources.ResourceManager("CyraDor.Properties.Resources", typeof(Resources).Assembly);
				}
				return Resources.resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return Resources.resourceCulture;
			}
			set
			{
				Resources.resourceCulture = value;
			}
		}

		internal static global::System.Drawing.Bitmap _unchecked
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("_unchecked", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap Add
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("Add", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap auto
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("auto", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap bestsolution
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("bestsolution", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap bestsolution_Cheked
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("bestsolution_Cheked", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap cahnged
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("cahnged", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap checked2
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("checked2", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap cheked
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("cheked", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap chekedLic
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("chekedLic", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap colors
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("colors", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap colors_Checked
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("colors_Checked", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap delete
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("delete", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap deleteLine
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("deleteLine", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap deleteLines
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("deleteLines", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap down
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("down", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap drawPath
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("drawPath", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap drawPathDXF
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("drawPathDXF", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap drawPathMulty
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("drawPathMulty", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap exit
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("exit", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap gear
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("gear", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap gear_changed
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("gear_changed", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap grid
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("grid", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap grid_Checked
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("grid_Checked", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap Help
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("Help", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap logo
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("logo", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap New
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("New", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap next
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("next", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap number
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("number", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap number_Checked
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("number_Checked", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap open
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("open", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap optimize
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("optimize", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap PauseNesting
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("PauseNesting", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap position
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("position", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap position_Checked
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("position_Checked", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap prev
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("prev", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap preview
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("preview", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap preview_checked
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("preview_checked", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap proplus
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("proplus", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap proplus_checked
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("proplus_checked", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap save
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("save", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap save2
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("save2", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap saveas
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("saveas", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap saveDXFsolution
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("saveDXFsolution", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap shape
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("shape", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap ShapeLicence
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("ShapeLicence", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap square
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("square", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap SquareLicence
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("SquareLicence", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap StartNesting
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("StartNesting", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap stepbystep
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("stepbystep", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap stepbystep_Checked
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("stepbystep_Checked", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap StopNesting
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("StopNesting", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap timenesting
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("timenesting", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap Tool
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("Tool", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap Tool_Cheked
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("Tool_Cheked", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap EvviRixDemoLogo
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("EvviRixDemoLogo", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap EvviRixDemoLogo64x64
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("EvviRixDemoLogo64x64", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap unchecked2
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("unchecked2", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap unchekedLic
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("unchekedLic", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap up
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("up", Resources.resourceCulture);
			}
		}

		internal static global::System.Drawing.Bitmap zoomall
		{
			get
			{
				return (global::System.Drawing.Bitmap)Resources.ResourceManager.GetObject("zoomall", Resources.resourceCulture);
			}
		}
	}
}
