namespace CalreTec.Serializers.AiOSerializer.Utils.Common { }
namespace CalreTec.Serializers.AiOSerializer.Interfaces { }
