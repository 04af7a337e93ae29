/*
 * Downloads daily price history for the ticker given as the first argument and writes it to two
 * files named after it. Requests repeat with the running row count as an offset, stopping once a
 * response adds no data rows. The .txt file gets each raw line, while the .prn file gets a
 * reformatted copy.
 */
using System;
using System.Net;
using System.IO;
using System.Globalization;

namespace dortato
{
	class YahooQuoteFetcher
	{
		[STAThread]
		static void Main(string[] args)
		{
			if(args.Length>0)
			{
				try
				{
					WebClient wc=new WebClient();
					FileInfo fi=new FileInfo(args[0]+".txt");
					FileInfo fi2=new FileInfo(args[0]+".prn");
					using StreamWriter sw=fi.CreateText();
					using StreamWriter sw2=fi2.CreateText();
					int num=0;
					int old_num=num;
					do
					{
						old_num=num; //sprawdzam czy rosnie ilosc cytowan
						Console.Write(num);
						Console.WriteLine(" quotes");
						string url=String.Format("http://ichart.yahoo.com/table.csv?s={0}&a=01&b=01&c=1900&d={1}&e={2}&f={3}&g=d&y={4}&ignore=.csv",args[0],DateTime.Now.Month-1,DateTime.Now.Day,DateTime.Now.Year,num);
						using Stream sd=wc.OpenRead(url);
						StreamReader sr=new StreamReader(sd);
						string line=sr.ReadLine();
						while(line!=null)
						{
							// Lines containing "Date" count as headers; only the first response's
							// header reaches the .txt file, through the branch below.
							if(line.IndexOf("Date")==-1)
							{
								sw.WriteLine(line);
								string[] splitted=line.Split(new Char[] {','});
								// For a 7-field row, the .prn line becomes symbol, yyyyMMdd date,
								// then fields 1 to 5, and the last field is not written.
								for (int i=0; i<splitted.Length-1;i++)
								{
									if(i<splitted.Length-2)
									{
										if (i==0)
										{
											sw2.Write(args[0]);
											sw2.Write(',');
											// A date not in yyyy-MM-dd form throws, which ends the
											// whole run through the catch below.
											DateTime d=DateTime.ParseExact(splitted[0],"yyyy-MM-dd",new CultureInfo("en-US").DateTimeFormat);
											sw2.Write(d.ToString("yyyyMMdd"));
										}
										else
											sw2.Write(splitted[i]);
										sw2.Write(',');
									}
									else
										sw2.WriteLine(splitted[i]);
								}
								// Counts data rows, not requests, so the next URL carries the
								// total saved so far as its offset, and the loop ends when it
								// stops growing.
								num++;
							}
							else if(num==0)
								sw.WriteLine(line);
							line=sr.ReadLine();
						}
						sd.Close();
					}
					while(num>old_num);
					sw.Close();
					sw2.Close();
					Console.WriteLine();
					Console.WriteLine("Data stored in:");
					Console.WriteLine(args[0]+".txt");
					Console.WriteLine(args[0]+".prn");
				}
				catch(Exception e)
				{
					Console.WriteLine(e.Message);
				}
			}
			else
			{
				Console.WriteLine("dortato.exe (Mar 23 2007 06:32:10)");
				Console.WriteLine("Yahoo! quotes fetch by BRANEREX (author@mail.example)");
				Console.WriteLine();
				Console.WriteLine("Sample usage:");
				Console.WriteLine("dortato.exe \"MSFT\"");
				Console.WriteLine("dortato.exe \"VOD.L\"");
				Console.WriteLine("dortato.exe \"MEOG.DE\"");
				Console.WriteLine();
				Console.WriteLine();
				Console.WriteLine("Press <RETURN> to continue...");
				Console.ReadLine();
			}
		}
	}

}
