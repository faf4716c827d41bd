// Namespaces the COG messages import; they hold no types the messages use.
namespace CalreTec.Serializers.AiOSerializer.Utils.Common { }

namespace CalreTec.Serializers.AiOSerializer.Interfaces { }
