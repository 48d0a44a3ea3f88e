// Stand-in for the game's online score and pass-code server, which cannot be had.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public static class ScoreServer
{
	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
		Start(port);
		Console.WriteLine("score server listening on http://127.0.0.1:" + port + "/");
		Thread.Sleep(Timeout.Infinite);
	}

	// Starts listening on a background thread, with the codes of codes.txt; dispose the result to stop.
	public static IDisposable Start(int port)
	{
		return new Server(port);
	}

	class Row
	{
		public string name;
		public int score;
		public int level;
		public string time;
	}

	class Server : IDisposable
	{
		HttpListener listener = new HttpListener();
		Thread thread;
		List<Row> rows = new List<Row>();
		List<int> staff = new List<int>();
		HashSet<int> used = new HashSet<int>();
		List<int[]> social = new List<int[]>();
		Dictionary<int, int> socialUses = new Dictionary<int, int>();

		public Server(int port)
		{
			foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "codes.txt")))
			{
				string[] part = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (part.Length == 2 && part[0] == "staff")
				{
					staff.Add(int.Parse(part[1]));
				}
				else if (part.Length == 3 && part[0] == "social")
				{
					social.Add(new int[] { int.Parse(part[1]), int.Parse(part[2]) });
				}
				else if (part.Length > 0 && !line.StartsWith("#"))
				{
					throw new FormatException("codes.txt: bad line '" + line + "'");
				}
			}
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			thread = new Thread(Loop);
			thread.IsBackground = true;
			thread.Start();
		}

		public void Dispose()
		{
			listener.Close();
			thread.Join();
		}

		void Loop()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					string file = Path.GetFileNameWithoutExtension(context.Request.Url.AbsolutePath);
					int status = 200;
					string reply = Reply(file.Substring(file.LastIndexOf('_') + 1), context.Request.QueryString, ref status);
					byte[] body = Encoding.UTF8.GetBytes(reply);
					context.Response.StatusCode = status;
					context.Response.ContentType = "text/plain; charset=utf-8";
					context.Response.ContentLength64 = body.Length;
					context.Response.OutputStream.Write(body, 0, body.Length);
					context.Response.Close();
				}
				catch (Exception)
				{
					context.Response.Abort();
				}
			}
		}

		string Reply(string route, NameValueCollection query, ref int status)
		{
			StringBuilder text = new StringBuilder();
			int code;
			switch (route)
			{
				case "setscore":
					Row row = new Row();
					row.name = query["name"];
					row.time = query["time"];
					if (row.name == null || row.time == null || !int.TryParse(query["score"], out row.score) || !int.TryParse(query["level"], out row.level))
					{
						status = 400;
						return "bad request";
					}
					int old = rows.FindIndex(r => r.name == row.name);
					if (old < 0)
					{
						rows.Add(row);
					}
					else if (row.score > rows[old].score)
					{
						rows[old] = row;
					}
					return "ok";
				case "getscore":
					foreach (Row r in rows)
					{
						text.Append(r.name + "," + r.score + "," + r.level + "," + r.time + ",");
					}
					return text.ToString();
				case "getcodes":
					foreach (int c in staff)
					{
						if (!used.Contains(c))
						{
							text.Append(c + ",0,");
						}
					}
					return text.ToString();
				case "setcodes":
					if (int.TryParse(query["code"], out code))
					{
						used.Add(code);
					}
					return "ok";
				case "getsocialcodes":
					foreach (int[] s in social)
					{
						text.Append(s[0] + "," + s[1] + ",");
					}
					return text.ToString();
				case "setsocialcodes":
					if (int.TryParse(query["code"], out code))
					{
						socialUses[code] = socialUses.GetValueOrDefault(code) + 1;
					}
					return "ok";
				default:
					status = 404;
					return "not found";
			}
		}
	}
}
