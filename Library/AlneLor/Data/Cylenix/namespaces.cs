namespace AlneLor.Data.Cylenix
{ }

namespace AlneLor.Data.Cylenix.Access
{ }
