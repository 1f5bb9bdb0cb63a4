// Stand-in for the GameSparks backend, a game server that can't be had here: a posted score is
// kept on an in-memory board, and the answer has no errors.
using System;
using System.Collections.Generic;

namespace GameSparks.Core {
}

namespace GameSparks.Api.Responses {
	public class LogEventResponse {
		public bool HasErrors;
	}
}

namespace GameSparks.Api.Requests {
	using GameSparks.Api.Responses;

	public class LogEventRequest_postscore {
		public static List<long> board = new List<long>();
		long score;

		public LogEventRequest_postscore Set_score(long score) {
			this.score = score;
			return this;
		}

		public void Send(Action<LogEventResponse> callback) {
			board.Add(score);
			callback(new LogEventResponse());
		}
	}
}
