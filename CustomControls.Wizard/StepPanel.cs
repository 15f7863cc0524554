using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CustomControls.Wizard
{
	/// <summary>
	/// Strip down the wizard's left side listing the step names, the current one in bold.
	/// </summary>
	public class StepPanel : System.Windows.Forms.Panel
	{
		private List<string> steps = new List<string>();
		private int currentStep = 0;

		public StepPanel()
		{
			this.DoubleBuffered = true;
		}

		/// <summary>
		/// Appends a step; steps are listed in the order they are added.
		/// </summary>
		public void AddStep(string stepName)
		{
			steps.Add(stepName);
			Draw();
		}

		/// <summary>
		/// Marks the step at the given index as current.
		/// </summary>
		public void SetCurrentStep(int index)
		{
			currentStep = index;
			Draw();
		}

		public void Draw()
		{
			this.Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			using (Font bold = new Font(this.Font, FontStyle.Bold))
			{
				for (int i = 0; i < steps.Count; i++)
				{
					Font font = (i == currentStep) ? bold : this.Font;
					e.Graphics.DrawString((i + 1) + ". " + steps[i], font, SystemBrushes.ControlText, 12, 20 + i * 24);
				}
			}
		}
	}
}
