// Stand-in for the framework's form system (bririlin.unity.form): the form base and the
// manager that holds the current form and runs its frame.
using bririlin.unity.ui;

namespace bririlin.unity.form
{
	public abstract class FormBase
	{
		public virtual bool Init() { return true; }
		public virtual bool Update() { return true; }
		public virtual void Draw(Graphics g) { }
		public virtual bool Finish() { return true; }
		public virtual bool Resume() { return true; }
	}

	public class FormManager
	{
		private static FormManager instance_;
		private FormBase current_;

		public static FormManager GetInstance()
		{
			if (instance_ == null)
			{
				instance_ = new FormManager();
			}
			return instance_;
		}

		/// <summary>Makes form current: Resume when resume is set, else Init.</summary>
		public void ChangeCurrentForm(FormBase form, bool resume)
		{
			if (current_ != null && current_ != form)
			{
				current_.Finish();
			}
			current_ = form;
			if (resume)
			{
				form.Resume();
			}
			else
			{
				form.Init();
			}
		}

		public FormBase GetCurrentForm() { return current_; }

		/// <summary>One frame: the current form's Update, then its Draw.</summary>
		public void Frame(Graphics g)
		{
			current_.Update();
			current_.Draw(g);
		}
	}
}
