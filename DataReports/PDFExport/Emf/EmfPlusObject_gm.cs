namespace DataReports.PDFExport.Emf
{
	/// <summary>Kinds of EMF+ graphics objects (EMF+ ObjectType enumeration).</summary>
	internal enum EmfPlusObjectType_gm { Invalid_gm, Brush_gm, Pen_gm, Path_gm, Region_gm, Image_gm, Font_gm, StringFormat_gm, ImageAttributes_gm, CustomLineCap_gm }

	/// <summary>An EMF+ object kept in the player's table under its id.</summary>
	internal abstract class EmfPlusObject_gm
	{
		internal byte objId_gm;

		internal EmfPlusObject_gm(byte objId_pm)
		{
			objId_gm = objId_pm;
		}

		internal abstract EmfPlusObjectType_gm ObjectType_gm { get; }

		/// <summary>Selects the object into the PDF graphics state (a brush sets the fill colour).</summary>
		internal virtual void Draw_gm(ref EmfPlusGraphics_gm emfplusGraphics_pm)
		{
		}
	}

	/// <summary>Brush data flags (EMF+ BrushData).</summary>
	[System.Flags]
	internal enum EmfPlusBrushData { Path = 0x01, Transform = 0x02, PresetColors = 0x04, BlendFactorsH = 0x08, BlendFactorsV = 0x10, FocusScales = 0x40, IsGammaCorrected = 0x80, DoNotTransform = 0x100 }
}
