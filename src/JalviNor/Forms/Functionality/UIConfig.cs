/*
 * Keeps a short list of past email addresses in a semicolon-separated file. AddEmail reads the
 * list through GetPastEmails, then rewrites the file with the new address first.
 */
using System;
using System.Collections;
using System.IO;
using JalviNor.Utils;

namespace JalviNor.Forms.Functionality
{
	public class UIConfig
	{
		public static string[] GetPastEmails() 
		{
			FileInfo file = new FileInfo(FileSystem.SelroLor + "emails.dat");
			if (!file.Exists) 
				return new string[] {};

			StreamReader reader = file.OpenText();
			string s_emails = reader.ReadToEnd();
			reader.Close();

			// Each saved entry ends with ';', so the last split piece is empty and gets skipped;
			// kept entries are not trimmed.
			string[] emails = s_emails.Split(';');
			ArrayList list = new ArrayList();
			foreach (string email in emails)
				if (email.Trim() != "")
					list.Add(email);
			return (string[])list.ToArray(typeof(string));
		}

		public static void AddEmail(string email) 
		{
			string[] EMAILS_LIST = UIConfig.GetPastEmails();
			foreach (string s in EMAILS_LIST)
				if (s == email) return;

			//save email to file
			FileInfo file = new FileInfo(FileSystem.SelroLor + "emails.dat");
			if (file.Exists)  file.Delete();
			StreamWriter writer = file.CreateText();
			writer.Write(email + ";");

			int emails = 0;
			foreach (string e in EMAILS_LIST) {
				// The check comes before each write, so at most four older addresses follow the
				// new one, five in all.
				if (emails > 3) break;
				writer.Write(e + ";");
				emails++;
			}

			writer.Close();
		}

	}
}
